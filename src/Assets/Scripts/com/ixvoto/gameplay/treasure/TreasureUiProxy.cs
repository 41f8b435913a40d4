/*
 * Lets the server show a treasure card on every client and wait for it to be closed. RunUi sends
 * the card's id by ClientRpc, then blocks until the owning client's close arrives as CmdFinishUI.
 */
using Mirror;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace com.ixvoto.gameplay.treasure
{
    public class TreasureUiProxy : NetworkBehaviour
    {
        private bool displayUi;

        [Server]
        public IEnumerator RunUi(TreasureCard drawnCard)
        {
            RpcRunUi(drawnCard.GetItemId());

            displayUi = true;

            yield return new WaitUntil(() => !displayUi);
        }

        [ClientRpc]
        private void RpcRunUi(string itemId)
        {
            TreasureCard card = TreasureCard.GetFromID(itemId);

            FindObjectOfType<TreasureSearchUI>().DisplaySearch(card, FinishUI);
        }

        [Client]
        private void FinishUI()
        {
            // Every client shows the card, but only the one with authority reports the close back
            // to the server.
            if (!hasAuthority) { return; }

            CmdFinishUI();
        }

        [Command]
        private void CmdFinishUI()
        {
            displayUi = false;
        }
    }
}
