/*
 * Slows a hero who carries the Prince Magnus treasure by lowering their movement dice in one
 * modifier phase.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using Mirror;
using UnityEngine;

namespace com.ixvoto.quest
{
    public class PrinceMagnusGoldCarry : NetworkBehaviour, IHeroMovementDiceModifier
    {
        /// <summary>
        /// Set on the server by the quest's room 11 handler; as a SyncVar, its value is replicated
        /// to clients.
        /// </summary>
        [SyncVar] bool carryingGold = false;
        public bool CarryingGold { get => carryingGold; set => carryingGold = value; }

        public int GetModifiedMovementDice(int updatePhase, int currentDice, GameObject hero)
        {
            // Heroes not carrying treasure, and phases other than add/subtract, pass the count
            // through unchanged.
            if (carryingGold == false)
                return currentDice;
            // In the add/subtract phase, drop one die but keep at least one
            if (updatePhase == HeroMovementDice.MOVEMENT_DICE_MODIFIER_PHASE_ADDSUB)
                currentDice = Mathf.Max(currentDice - 1, 1);
            return currentDice;
        }
    }
}
