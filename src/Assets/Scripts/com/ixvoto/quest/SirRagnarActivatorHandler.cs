/*
 * Passes an activation of this object to the scene's TheRescueofSirRagnar quest, giving it this
 * GameObject, except on a client-only peer.
 */
using UnityEngine;
using Mirror;
using com.ixvoto.common.types;
using com.ixvoto.quest.common;

namespace com.ixvoto.quest
{
    public class SirRagnarActivatorHandler : NetworkBehaviour
    {
        public void SirRagnarActivated()
        {
            if (NetworkManager.singleton.mode != NetworkManagerMode.ClientOnly)
            {
                FindObjectOfType<TheRescueofSirRagnar>().SirRagnarDiscovered(this.gameObject);
            }
        }

    }
}
