/*
 * Lowers a hero's attack and defend dice by one while the hero's grid cell holds a collider that
 * CollisionTest.CellContains matches against "Pit Trap". It acts only in the add/subtract phase of
 * both calculations and never sets the buff or debuff flags.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroPitTrapDiceEffect : NetworkBehaviour, IHeroAttackDiceModifier, IHeroDefendDiceModifier
    {
        public int GetModifiedAttackDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            // Flags are assigned first because out parameters must be set on every return path.
            isBuffed = false;
            isDebuffed = false;

            // Not the phase to update
            if (updatePhase != HeroAttackDice.ATTACK_DICE_MODIFIER_PHASE_ADDSUB)
            {
                return currentDice;
            }

            // Keeps at least one die: 0 or 1 pass through unchanged, while 3 becomes 2.
            if (currentDice < 2)
            {
                return currentDice;
            }

            if (hero == null)
            {
                return currentDice;
            }

            if (!IsOnPitTrap(hero))
            {
                return currentDice;
            }

            return currentDice - 1;
        }

        public int GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = false;
            isDebuffed = false;

            // Not the phase to update
            if (updatePhase != HeroDefendDice.DEFEND_DICE_MODIFIER_PHASE_ADDSUB)
            {
                return currentDice;
            }

            if (currentDice < 2)
            {
                return currentDice;
            }

            if (hero == null)
            {
                return currentDice;
            }

            if (!IsOnPitTrap(hero))
            {
                return currentDice;
            }

            return currentDice - 1;
        }

        private bool IsOnPitTrap(GameObject hero)
        {
            // Only presence in the cell is tested; unlike the enemy version, the trap's triggered
            // state is not consulted.
            return CollisionTest.CellContains(Vector3Int.RoundToInt(hero.transform.position), "Pit Trap");
        }
    }
}
