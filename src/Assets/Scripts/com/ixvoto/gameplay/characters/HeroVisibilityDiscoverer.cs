/*
 * Reruns the attached VisibilityDiscoverer on the server whenever a turn starts, a hero's turn
 * events change or a hero opens a door. Subscriptions are added on enable and removed on disable.
 */
using com.ixvoto.gameplay.turnmanagement;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    public class HeroVisibilityDiscoverer : NetworkBehaviour
    {
        /// <summary>
        /// Null when the object has no VisibilityDiscoverer, which makes RunDiscovery do nothing.
        /// </summary>
        private VisibilityDiscoverer discoverer;

        [ServerCallback]
        private void Awake()
        {
            discoverer = GetComponent<VisibilityDiscoverer>();
        }


        /// <summary>
        /// The events are static, so each subscription here must be removed in OnDisable to stop a
        /// disabled object from still handling them.
        /// </summary>
        [ServerCallback]
        private void OnEnable()
        {
            TurnManager.ServerTurnStarted += HandleServerTurnStarted;
            HeroTurnEvents.ServerEventsUpdated += HeroTurnEvents_ServerEventsUpdated;

            HeroDoorOpener.ServerDoorOpened += HandleHeroOpenedDoor;
        }

        [ServerCallback]
        private void OnDisable()
        {
            TurnManager.ServerTurnStarted -= HandleServerTurnStarted;
            HeroTurnEvents.ServerEventsUpdated -= HeroTurnEvents_ServerEventsUpdated;

            HeroDoorOpener.ServerDoorOpened -= HandleHeroOpenedDoor;
        }

        [Server]
        private void HandleServerTurnStarted(TurnManager.GameTurn obj)
        {
            RunDiscovery();
        }

        [Server]
        private void RunDiscovery()
        {
            if (discoverer == null)
            {
                return;
            }
            discoverer.RunVisibilityDiscovery();
        }

        [Server]
        private void HeroTurnEvents_ServerEventsUpdated(HeroTurnEvents obj)
        {
            RunDiscovery();
        }


        /// <summary>
        /// Fires for a door opened by any hero, since sender and door are ignored.
        /// </summary>
        [Server]
        private void HandleHeroOpenedDoor(HeroDoorOpener sender, Door obj)
        {
            RunDiscovery();
        }
    }
}
