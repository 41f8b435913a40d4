/*
 * Base for networked traps, with a server-set sprung flag synced to all clients.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.traps
{
    public abstract class Trap : NetworkBehaviour
    {
        [SyncVar]
        protected bool isTriggered = false;

        public abstract void ServerTriggerTrap(GameObject playerObject);

        public bool GetIsTriggered() => this.isTriggered;
    }
}
