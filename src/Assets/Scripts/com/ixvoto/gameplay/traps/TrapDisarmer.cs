using System.Collections;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    /// <summary>
    /// Lets a hero (the Dwarf, or a hero with the toolkit) try to disarm the trap on a piece of furniture in its room.
    /// </summary>
    public class TrapDisarmer : NetworkBehaviour
    {
        private bool isBusy;

        [Client]
        public IEnumerator DisarmRoomTrap()
        {
            isBusy = true;
            CmdDisarmRoomTrap();
            yield return new WaitUntil(() => !isBusy);
        }

        [Command]
        private void CmdDisarmRoomTrap()
        {
            StartCoroutine(ServerDisarmRoomTrap());
        }

        [Server]
        private IEnumerator ServerDisarmRoomTrap()
        {
            if (CanDisarmTrapTurnValidator.CanDisarmTraps(gameObject))
            {
                DisarmFurnitureTrapsEventCreator.DisarmTrap(gameObject);
                yield return StartCoroutine(FindObjectOfType<QuestBase>().DisarmFurnitureTraps(gameObject));
            }
            RpcEndDisarmRoomTrap();
        }

        [TargetRpc]
        private void RpcEndDisarmRoomTrap()
        {
            isBusy = false;
        }
    }
}
