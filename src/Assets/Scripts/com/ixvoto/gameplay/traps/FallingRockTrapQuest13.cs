/*
 * A falling-rock trap variant whose trigger only opens the Quest13 dialog on every client, without
 * setting isTriggered or swapping to the wall collider.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public class FallingRockTrapQuest13 : FallingRockTrap
    {
        [Server]
        public override void ServerTriggerTrap(GameObject playerObject)
        {
            RpcTriggerTrap(playerObject);
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject)
        {
            FindObjectOfType<FallingBlockTrapDisplayUIQuest13>().StartTripTrap(this.gameObject, playerObject.GetComponent<com.ixvoto.gameplay.characters.HeroActor>());
        }
    }
}
