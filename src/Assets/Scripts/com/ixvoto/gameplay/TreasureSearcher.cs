/*
 * Runs a treasure search split between client and server. The client coroutine raises a flag,
 * sends a command and waits until the server's reply clears it. The server validates the search,
 * records it, lets the scene's quest run it, and replies both when validation fails and when the
 * quest finishes.
 */
using System;
using UnityEngine;
using com.ixvoto.gameplay.turnmanagement.eventcreators;
using com.ixvoto.quest.common;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using Mirror;
using System.Collections;
using com.ixvoto.quest;

namespace com.ixvoto.gameplay
{
    /// <remarks>
    /// The TreasureSearcher is used to search for treasure when a hero 
    /// activates a treasure. 
    /// </remarks>
    public class TreasureSearcher : NetworkBehaviour
    {
        private bool searchingForTreasure; 
        [Client]
        public IEnumerator SearchForTreasure()
        {
            this.searchingForTreasure = true;
            CmdServerSearchForTreasure();
            // Waits until RpcEndSearchForTreasure arrives; if no reply comes, this coroutine never
            // completes.
            yield return new WaitUntil(() => { return !searchingForTreasure; });
        }

        [Command]
        private void CmdServerSearchForTreasure()
        {
            base.StartCoroutine(this.ServerSearchForTreasure());
        }

        [Server]
        private IEnumerator ServerSearchForTreasure()
        {
            QuestBase quest = UnityEngine.Object.FindObjectOfType<QuestBase>();
            if (quest == null)
            {
                Debug.LogError("quest is null in TreasureSearcher:ServerSearchForTreasure");
            }

            // A failed check still sends the reply, so the waiting client is released.
            if (!CanSearchForTreasureTurnValidator.CanSearchForTreasure(this.gameObject))
            {
                this.RpcEndSearchForTreasure();
                yield break;
            }

            SearchForTreasureEventCreator.SearchForTreasure(this.gameObject);
            yield return base.StartCoroutine(quest.SearchForTreasure(this.gameObject));
            this.RpcEndSearchForTreasure();
        }

        [TargetRpc]
        private void RpcEndSearchForTreasure()
        {
            this.searchingForTreasure = false;
        }
    }
}
