/*
 * Hides the quest-success panel on load. When the server calls ServerDisplayUI, a ClientRpc shows
 * it on every client.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// Tells every player that the quest succeeded.
    /// </summary>
    public class MissionSuccessUI : NetworkBehaviour
    {
        [SerializeField] private GameObject missionSuccessPanel;

        private void Awake()
        {
            missionSuccessPanel.SetActive(false);
        }

        [Server]
        public void ServerDisplayUI()
        {
            RpcDisplayUI();
        }

        [ClientRpc]
        private void RpcDisplayUI()
        {
            missionSuccessPanel.SetActive(true);
        }
    }
}
