/*
 * Hides the quest-failed panel on load. When the server calls ServerDisplayUI, a ClientRpc shows
 * it on every client.
 */
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// Tells every player that the quest failed.
    /// </summary>
    public class MissionFailedUI : NetworkBehaviour
    {
        [SerializeField] private GameObject missionFailedPanel;

        private void Awake()
        {
            missionFailedPanel.SetActive(false);
        }

        [Server]
        public void ServerDisplayUI()
        {
            RpcDisplayUI();
        }

        [ClientRpc]
        private void RpcDisplayUI()
        {
            missionFailedPanel.SetActive(true);
        }
    }
}
