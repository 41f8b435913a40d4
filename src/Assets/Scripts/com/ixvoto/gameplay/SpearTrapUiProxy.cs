/*
 * Carries a hero's spear-trap damage roll from its client to the server. The request becomes a
 * Command, and the server rolls one combat die and broadcasts the face to every client's
 * SpearTrapDisplayUI. Only on a Skull does it take one point from this object's HeroStats and
 * record the trigger event.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.ui;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    public class SpearTrapUiProxy : NetworkBehaviour
    {
        [Client]
        public void RequestedRollSpearTrapDamage(GameObject trap)
        {
            CmdRollSpearTrapDamage(trap);
        }

        [Command]
        private void CmdRollSpearTrapDamage(GameObject trap)
        {
            RollSpearTrapDamage(trap);
        }

        [Server]
        private void RollSpearTrapDamage(GameObject trap)
        {
            var combatResult = CombatDiceRoll.Roll(1);
            // The face is broadcast before the damage check, so clients show the roll whatever it
            // lands on.
            RpcSpearTrapRoll(combatResult.Dice[0].DisplayFace);
            if (combatResult.Dice[0].DisplayFace == CombatDie.Faces.Skull)
            {
                GetComponent<HeroStats>().TakeDamage(1);
                TriggerSpearTrapEventCreator.Trigger(this.gameObject, trap, 1);
            }
        }

        [ClientRpc]
        private void RpcSpearTrapRoll(CombatDie.Faces displayFace)
        {
            FindObjectOfType<SpearTrapDisplayUI>().RollDiceForDamage(displayFace);
        }
    }
}
