using System.Collections.Generic;
using com.ixvoto.gameplay.turnmanagement.turnevents;
using Mirror;

namespace com.ixvoto.gameplay.turnmanagement
{
    /// <summary>
    /// Per-hero log of turn events. It is written only on the server and mirrored to clients
    /// through a SyncList.
    /// </summary>
    public class HeroTurnEvents : NetworkBehaviour
    {
        public static event System.Action<HeroTurnEvents> ServerEventsUpdated;
        public static event System.Action<HeroTurnEvents> ClientEventsUpdated;

        // Storage for all of a hero's turn events to be processed.
        private readonly SyncList<HeroTurnEvent> turnEvents
            = new SyncList<HeroTurnEvent>();

        /// <summary>
        /// Listens for turn started/ended events
        /// Listens for changes to the turn events list
        /// </summary>
        private void OnEnable()
        {
            // This is likely also contingent upon the combat scene running the TurnManager soon after creation
            if (NetworkManager.singleton.mode != NetworkManagerMode.ClientOnly)
            {
                // These static events fire only on the server, so pure clients do not subscribe.
                TurnManager.ServerTurnStarted += TurnManager_ServerTurnStarted;
                TurnManager.ServerTurnEnded += TurnManager_ServerTurnEnded;
            }

            // Subscribe to changes to our events list
            turnEvents.Callback += TurnEvents_Callback;
        }

        /// <summary>
        /// Unsubscribe from the events if this is the server
        /// Unsubscribe from the callback changed event
        /// </summary>
        private void OnDisable()
        {
            // This is likely also contingent upon the combat scene running the TurnManager soon after creation
            if (NetworkManager.singleton.mode != NetworkManagerMode.ClientOnly)
            {
                TurnManager.ServerTurnStarted -= TurnManager_ServerTurnStarted;
                TurnManager.ServerTurnEnded -= TurnManager_ServerTurnEnded;
            }

            // Unsubscribe from changes to our events list
            turnEvents.Callback -= TurnEvents_Callback;
        }

        /// <summary>
        /// Server side clearing of events at turn end
        /// </summary>
        /// <param name="obj"></param>
        private void TurnManager_ServerTurnEnded(TurnManager.GameTurn obj)
        {
            // Only the hero whose turn ended clears its log; other heroes keep theirs.
            if (obj.IsPlayerTurn && obj.HeroGameObject == gameObject)
            {
                ClearEvents();
            }
        }

        /// <summary>
        /// Server side handler - clears turn events and puts a turn start event as first entry.
        /// </summary>
        /// <param name="turn"></param>
        private void TurnManager_ServerTurnStarted(TurnManager.GameTurn turn)
        {
            if (turn.IsPlayerTurn && turn.HeroGameObject == gameObject)
            {
                // Cleared first so that TurnStartEvent is always the first entry of the turn.
                ClearEvents();
                AddEvent(new TurnStartEvent());
            }
        }

        /// <summary>
        /// Anytime the list changes send an updated event notification.
        /// </summary>
        /// <param name="op"></param>
        /// <param name="itemIndex"></param>
        /// <param name="oldItem"></param>
        /// <param name="newItem"></param>
        private void TurnEvents_Callback(SyncList<HeroTurnEvent>.Operation op, int itemIndex, HeroTurnEvent oldItem, HeroTurnEvent newItem)
        {
            // Fires on every list operation and passes the whole component rather than the change,
            // so listeners re-read GetEvents.
            ClientEventsUpdated?.Invoke(this);
        }

        /// <summary>
        /// Server side adding of a turn event; invokes a server event upon add.
        /// </summary>
        /// <param name="newEvent"></param>
        [Server]
        public void AddEvent(HeroTurnEvent newEvent)
        {
            turnEvents.Add(newEvent);
            // Server listeners are notified after every single add, not once per batch.
            ServerEventsUpdated?.Invoke(this);
        }

        /// <summary>
        /// Server side clearing of turn events; invokes server side events updated upon clear.
        /// </summary>
        [Server]
        public void ClearEvents()
        {
            turnEvents.Clear();
            ServerEventsUpdated?.Invoke(this);
        }

        /// <summary>
        /// Returns the list of turn events.
        /// </summary>
        public IEnumerable<HeroTurnEvent> GetEvents()
        {
            // Yields the entries without exposing the SyncList itself for modification.
            foreach (var turnEvent in turnEvents)
            {
                yield return turnEvent;
            }
        }
    }
}
