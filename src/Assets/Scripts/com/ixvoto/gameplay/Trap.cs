using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    /**
     * Standard trap implementation.
     *  Descriptions should be very generic concerning implementations, allowing the child classes to drive what is shown and what type of behaviors should occur.
     */
    public abstract class Trap : NetworkBehaviour
    {
        /// <summary>
        /// Implementations receive the hero object that set off the trap.
        /// </summary>
        public abstract void ServerTriggerTrap(GameObject playerObject);
    }
}
