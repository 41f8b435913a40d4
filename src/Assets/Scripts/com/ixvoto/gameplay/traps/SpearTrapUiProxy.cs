/*
 * Carries the spear trap damage roll from the hero's client to the server and back. The client's
 * request becomes a command; the server rolls one combat die, sends the face to every client's
 * panel, and on a skull takes one health point and records a spear trap event.
 */
namespace com.ixvoto.gameplay.traps
{
    using com.ixvoto.gameplay.characters;
    using com.ixvoto.gameplay.turnmanagement.eventcreators;
    using Mirror;
    using UnityEngine;

    public class SpearTrapUiProxy : NetworkBehaviour
    {
        [Client]
        public void RequestedRollSpearTrapDamage(GameObject trap)
        {
            this.CmdRollSpearTrapDamage(trap);
        }

        [Command]
        private void CmdRollSpearTrapDamage(GameObject trap)
        {
            RollSpearTrapDamage(trap);
        }

        [Server]
        private void RollSpearTrapDamage(GameObject trap)
        {
            CombatDiceRoll diceRoll = CombatDiceRoll.Roll(1);
            // The face is sent to clients before any damage is applied, so the display does not
            // wait on the health change.
            RpcSpearTrapRoll(diceRoll.Dice[0].DisplayFace);

            // Only a skull causes damage; any other face ends the roll with no effect.
            if (diceRoll.Dice[0].DisplayFace == CombatDie.Faces.Skull)
            {
                CharacterHealth healthComponent = this.GetComponent<CharacterHealth>();
                if (healthComponent != null)
                {
                    StartCoroutine(healthComponent.AdjustHealth(-1));
                }
                else
                {
                    Debug.LogError("Hero " + gameObject.name + " does not contain a CharacterHealth component");
                }

                // Reports one point of damage, matching the AdjustHealth(-1) above.
                TriggerSpearTrapEventCreator.Trigger(gameObject, trap, 1);
            }
        }

        [ClientRpc]
        private void RpcSpearTrapRoll(CombatDie.Faces displayFace)
        {
            FindObjectOfType<SpearTrapDisplayUI>().RollDiceForDamage(displayFace);
        }
    }
}
