using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// The figures of a hero, as its own dice, points and health parts give them.
    /// </summary>
    public class HeroStats : MonoBehaviour
    {
        public int AttackDice => GetComponent<HeroAttackDice>().CalculateAttackDice(null, out _, out _);

        public int DefendDice => GetComponent<HeroDefendDice>().CalculateDefendDice(null, out _, out _);

        public int MindPoints => GetComponent<HeroMindPoints>().CalculateMindPoints();

        public int BodyPoints => GetComponent<HeroBodyPoints>().CalculateBodyPoints();

        public int Health => GetComponent<CharacterHealth>().Health;

        public int MovementDice => GetComponent<HeroMovementDice>().CalculateMovementDice();

        public void TakeDamage(int damage)
        {
            StartCoroutine(GetComponent<CharacterHealth>().AdjustHealth(-damage));
        }
    }
}
