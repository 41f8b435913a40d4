using com.ixvoto.common.utility;
using com.ixvoto.gameplay.characters;
using TMPro;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// This is responsible for updating and displaying the UI pertinent to a character in combat
    /// </summary>
    public class CombatActorInfoUI : MonoBehaviour
    {
        [Header("Stats Region")]
        [SerializeField] TMP_Text attackDiceText;
        [SerializeField] TMP_Text defendDiceText;
        [SerializeField] TMP_Text mindPointsText;
        [SerializeField] TMP_Text bodyPointsText;

        [Header("Display Model Position")]
        [SerializeField] Transform modelPos = null;

        /// <summary>
        /// Only one display model is tracked at a time, so any previous clone must be destroyed
        /// before this field is overwritten or it stays in the scene.
        /// </summary>
        GameObject modelClone = null;

        /// <summary>
        /// Called when an enemy is the acting player
        /// </summary>
        /// <param name="enemyStats"></param>
        public void SetActor(EnemyStats enemyStats)
        {
            // make sure its cleaned up
            DestroyCharacterModel();

            // set the players stats
            SetStatsDisplay(enemyStats.AttackDice, enemyStats.DefendDice, enemyStats.MindPoints, enemyStats.Health, enemyStats.BodyPoints);

            // sets the prefab
            CreateCharacterModel(enemyStats.gameObject);
        }

        /// <summary>
        /// This is called when a hero is the acting player
        /// </summary>
        /// <param name="heroStats"></param>
        public void SetActor(HeroStats heroStats)
        {
            // make sure its cleaned up
            DestroyCharacterModel();

            // set the players stats
            SetStatsDisplay(heroStats.AttackDice, heroStats.DefendDice, heroStats.MindPoints, heroStats.Health, heroStats.BodyPoints);

            // sets the prefab
            CreateCharacterModel(heroStats.gameObject);
        }

        private void CreateCharacterModel(GameObject characterObject)
        {
            // The clone copies only the tagged model child, not the whole character with its
            // stats, and is placed at modelPos.
            modelClone = GetModelGameObject(characterObject).InstantiateAtPosition(modelPos);
        }

        private void DestroyCharacterModel()
        {
            if (modelClone != null)
            {
                Destroy(modelClone);
                // Unity defers Destroy to the end of the frame, so the field is cleared here to
                // keep a repeated call from destroying the same clone again.
                modelClone = null;
            }
        }

        /// <summary>
        /// Helper function to get the normalized model GameObject
        /// </summary>
        /// <param name="characterRootGameObject"></param>
        /// <returns></returns>
        private static GameObject GetModelGameObject(GameObject characterRootGameObject)
        {
            // This tag must match the one set on the character's model child.
            return characterRootGameObject.FindGameObjectChildWithTag("NormalizedModel");
        }

        /// <summary>
        /// This function updates the UI components with the stats for the character
        /// </summary>
        /// <param name="attackDice"></param>
        /// <param name="defendDice"></param>
        /// <param name="mindPoints"></param>
        /// <param name="healthPoints"></param>
        private void SetStatsDisplay(int attackDice, int defendDice, int mindPoints, int healthPoints, int bodyPoints)
        {
            attackDiceText.text = $"Attack: {attackDice}";
            defendDiceText.text = $"Defend: {defendDice}";
            mindPointsText.text = $"Mind: {mindPoints}";
            // Shows current health against the maximum body points, so health 3 with bodyPoints 5
            // reads "Body: 3/5".
            bodyPointsText.text = $"Body: {healthPoints}/{bodyPoints}";
        }
    }
}
