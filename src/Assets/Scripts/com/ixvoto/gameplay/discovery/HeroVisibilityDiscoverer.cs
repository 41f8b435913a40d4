/*
 * Reruns server-side visibility discovery whenever a turn starts, the hero's turn events change or
 * a hero opens a door. The three static events are hooked on enable and unhooked on disable. Each
 * handler funnels into RunDiscovery, which hands off to the VisibilityDiscoverer on the same
 * object.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.doors;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.discovery
{
    public class HeroVisibilityDiscoverer : NetworkBehaviour
    {

        private VisibilityDiscoverer discoverer;

        [ServerCallback]
        void Awake()
        {
            discoverer = GetComponent<VisibilityDiscoverer>();
        }

        [ServerCallback]
        void OnEnable()
        {
            // These are static events, so the matching removals in OnDisable are what stop a
            // disabled or destroyed object from still being called.
            TurnManager.ServerTurnStarted += HandleServerTurnStarted;
            HeroTurnEvents.ServerEventsUpdated += HandleServerEventsUpdated;
            HeroDoorOpener.ServerDoorOpened += HandleHeroOpenedDoor;
        }

        [ServerCallback]
        void OnDisable()
        {
            TurnManager.ServerTurnStarted -= HandleServerTurnStarted;
            HeroTurnEvents.ServerEventsUpdated -= HandleServerEventsUpdated;
            HeroDoorOpener.ServerDoorOpened -= HandleHeroOpenedDoor;
        }

        [Server]
        void HandleServerTurnStarted(TurnManager.GameTurn obj)
        {
            RunDiscovery();
        }

        [Server]
        void RunDiscovery()
        {
            // Returns quietly when no VisibilityDiscoverer was found on this object.
            if (discoverer == null)
                return;

            discoverer.RunVisibilityDiscovery();
        }

        [Server]
        void HandleServerEventsUpdated(HeroTurnEvents obj)
        {
            RunDiscovery();
        }

        [Server]
        void HandleHeroOpenedDoor(HeroDoorOpener sender, Door _)
        {
            RunDiscovery();
        }
    }
}
