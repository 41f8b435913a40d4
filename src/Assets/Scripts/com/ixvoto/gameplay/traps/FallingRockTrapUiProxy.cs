/*
 * Resolves falling-rock traps on the server for the hero this component sits on, in two variants.
 * A client request goes through a Command to a server method. That method rolls, sends the result
 * to every client's trap display through a ClientRpc, then adjusts this object's CharacterHealth.
 * The standard variant rolls three combat dice and fires a trap event with the damage. The Quest13
 * variant rolls one movement die, checks for a helmet, may cost the hero a turn and removes the
 * trap a second later.
 */
using System.Collections.Generic;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;
using UnityEngine.UI;

namespace com.ixvoto.gameplay.traps
{
    public class FallingRockTrapUiProxy : NetworkBehaviour
    {
        /// <summary>
        /// The trap waiting for the delayed DestroyTrap call, because Invoke cannot pass arguments;
        /// it is cleared once that trap is destroyed.
        /// </summary>
        private GameObject destroyTrapObj;

        [Client]
        public void RequestedRollFallingRockTrapDamage(GameObject trap)
        {
            CmdRollFallingRockTrapDamage(trap);
        }

        [Client]
        public void RequestedRollFallingRockTrapDamageQuest13(GameObject trap)
        {
            CmdRollFallingRockTrapDamageQuest13(trap);
        }

        [Command]
        private void CmdRollFallingRockTrapDamage(GameObject trap)
        {
            RollFallingRockTrapDamage(trap);
        }

        [Command]
        private void CmdRollFallingRockTrapDamageQuest13(GameObject trap)
        {
            RollFallingRockTrapDamageQuest13(trap);
        }

        [Server]
        private void RollFallingRockTrapDamage(GameObject trap)
        {
            CombatDiceRoll combatDiceRoll = CombatDiceRoll.Roll(3);

            // The faces are copied into an array so that the same values reach the clients and the
            // damage count.
            List<CombatDie.Faces> displayFaces = new List<CombatDie.Faces>();
            foreach (CombatDie combatDie in combatDiceRoll.Dice)
            {
                displayFaces.Add(combatDie.DisplayFace);
            }

            RpcFallingRockTrapRoll(displayFaces.ToArray());

            // Each Skull face is one point of damage, so damage ranges from 0 to 3; for example,
            // two Skulls among the three dice give damage 2 and AdjustHealth(-2).
            int damage = 0;
            foreach (CombatDie.Faces face in displayFaces)
            {
                if (face == CombatDie.Faces.Skull)
                {
                    ++damage;
                }
            }

            CharacterHealth characterHealth = GetComponent<CharacterHealth>();
            if (characterHealth != null)
            {
                StartCoroutine(characterHealth.AdjustHealth(-damage));
            }
            else
            {
                Debug.LogError("Hero " + gameObject.name + " does not contain a componenet of type CharacterHealth");
            }

            // The event receives the damage even when it is 0 or when no CharacterHealth was
            // found.
            turnmanagement.eventcreators.TriggerFallingRockTrapEventCreator.Trigger(gameObject, trap, damage);
        }

        [Server]
        private void RollFallingRockTrapDamageQuest13(GameObject trap)
        {
            int roll = characters.HeroMovementDiceRoller.GetMovementDieRoll();

            bool hasHelm = false;
            inventory.Equipment equipment = GetComponent<inventory.Equipment>();
            if (equipment != null && equipment.GetItemInSlot(inventory.EquipLocation.Helmet) != null)
            {
                hasHelm = true;
            }

            int damage = 0;
            // Damage is at most 1: with a helmet only a 6 hurts, and without one any roll of 4 or
            // more does, so a 5 hurts a bare head but not a helmeted one.
            if (hasHelm && roll == 6)
            {
                damage = 1;
            }
            else if (!hasHelm && roll >= 4)
            {
                damage = 1;
            }

            // Clients learn only whether damage happened, not the amount.
            RpcFallingRockTrapRollQuest13(roll, damage > 0);

            CharacterHealth characterHealth = GetComponent<CharacterHealth>();
            if (characterHealth != null)
            {
                StartCoroutine(characterHealth.AdjustHealth(-damage));
            }
            else
            {
                Debug.LogError("Hero " + gameObject.name + " does not contain component CharacterHealth.");
            }

            // A turn is lost only when the rock actually hit.
            if (damage > 0)
            {
                turnmanagement.eventcreators.LoseTurnEventCreator.LoseTurn(gameObject);
            }

            destroyTrapObj = trap;
            // The trap object stays in the scene for one second before it is removed.
            Invoke(nameof(DestroyTrap), 1.0f);
        }

        private void DestroyTrap()
        {
            // Only an object carrying a FallingRockTrapQuest13 component is destroyed; otherwise
            // the field is left as it is.
            if (destroyTrapObj != null && destroyTrapObj.GetComponent<FallingRockTrapQuest13>() != null)
            {
                NetworkServer.Destroy(destroyTrapObj);
                destroyTrapObj = null;
            }
        }

        [ClientRpc]
        private void RpcFallingRockTrapRoll(CombatDie.Faces[] displayFaces)
        {
            // Each client finds the scene's display by type and plays the three rolled faces on
            // it.
            FallingBlockTrapDisplayUI displayUI = Object.FindObjectOfType<FallingBlockTrapDisplayUI>();
            displayUI.RollDiceForDamage(displayFaces);
        }

        [ClientRpc]
        private void RpcFallingRockTrapRollQuest13(int roll, bool takeDamage)
        {
            FallingBlockTrapDisplayUIQuest13 displayUI = Object.FindObjectOfType<FallingBlockTrapDisplayUIQuest13>();
            displayUI.RollDiceForDamage(roll, takeDamage);
        }
    }
}
