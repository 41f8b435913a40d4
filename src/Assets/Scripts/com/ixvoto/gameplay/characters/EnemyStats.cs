using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// The figures of a monster, as its own dice, points and health parts give them.
    /// </summary>
    public class EnemyStats : MonoBehaviour
    {
        public int AttackDice => GetComponent<EnemyAttackDice>().CalculateAttackDice(null);

        public int DefendDice => GetComponent<EnemyDefendDice>().CalculateDefendDice(null);

        public int MindPoints => GetComponent<EnemyMindPoints>().CalculateMindPoints();

        public int BodyPoints => GetComponent<EnemyBodyPoints>().CalculateBodyPoints();

        public int Health => GetComponent<CharacterHealth>().Health;

        public void TakeDamage(int damage)
        {
            StartCoroutine(GetComponent<CharacterHealth>().AdjustHealth(-damage));
        }
    }
}
