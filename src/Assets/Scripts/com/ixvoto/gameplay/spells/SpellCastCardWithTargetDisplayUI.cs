/*
 * A spell-card dialog that also names the spell's target and shows a copy of the target's model.
 * DisplayDialog fills the card text, then takes the name from an EnemyActor or HeroActor on the
 * target. It shows the panel and clones the target's "NormalizedModel"-tagged child at modelPos.
 * CloseDialog destroys that clone and hides the panel, and modelClone ensures at most one clone
 * exists at a time.
 */
using com.ixvoto.common.utility;
using com.ixvoto.gameplay.characters;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.spells
{
    public class SpellCastCardWithTargetDisplayUI : MonoBehaviour
    {
        [SerializeField] private TMP_Text headerText;
        [SerializeField] private Image spellImage;
        [SerializeField] private TMP_Text descriptionText;

        [Header("Display Model Position")]
        [SerializeField] private Transform modelPos;
        [SerializeField] private TMP_Text targetName;

        private GameObject modelClone;

        private void Awake()
        {
            CloseDialog();
        }

        public void CloseDialog()
        {
            DestroyCharacterModel();
            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        public void DisplayDialog(SpellCard spell, GameObject target)
        {
            headerText.text = spell.GetTitleText();
            spellImage.sprite = spell.GetSpellImage();
            descriptionText.text = spell.GetDescription();

            // If the target has both components, the hero name wins because it is written second.
            // If it has neither, targetName keeps the text from the last dialog.
            var enemyActor = target.GetComponent<EnemyActor>();
            if (enemyActor != null)
            {
                targetName.text = enemyActor.EnemyName;
            }

            var heroActor = target.GetComponent<HeroActor>();
            if (heroActor != null)
            {
                targetName.text = heroActor.HeroName;
            }

            foreach (Transform child in transform)
            {
                child.gameObject.SetActive(true);
            }
            
            CreateCharacterModel(target);
        }

        private void DestroyCharacterModel()
        {
            if (modelClone != null)
            {
                Destroy(modelClone);
                // Clearing the reference makes later calls skip Destroy, since Unity only destroys
                // the object at the end of the frame.
                modelClone = null;
            }
        }

        private void CreateCharacterModel(GameObject characterObject)
        {
            // Any earlier clone is removed first, so calling DisplayDialog again without closing
            // does not stack models.
            DestroyCharacterModel();
            var normalizedModel = GetModelGameObject(characterObject);
            modelClone = normalizedModel.InstantiateAtPosition(modelPos);
        }

        private static GameObject GetModelGameObject(GameObject characterRootGameObject)
        {
            return characterRootGameObject.FindGameObjectChildWithTag("NormalizedModel");
        }
    }
}
