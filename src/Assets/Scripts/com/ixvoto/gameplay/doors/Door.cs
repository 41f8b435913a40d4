/*
 * Networked door whose open state is decided on the server. A click from the local player's hero
 * standing beside it is handed to that hero's OpenDoor. ServerOpenDoor then sets the synced flag,
 * disables the blocker, tells clients to swap models through an RPC and raises ServerDoorOpened.
 * Once opened, the door no longer responds to the pointer.
 */
using System;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.turnmanagement;
using com.ixvoto.gameplay.turnmanagement.turnvalidators;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.doors
{
    /// <summary>
    /// A door between two cells. While closed it blocks movement and sight; the hero whose turn it is opens it
    /// by clicking it from a cell beside it.
    /// </summary>
    public class Door : NetworkBehaviour, IRaycastable
    {
        [Tooltip("Model shown while the door is closed")]
        [SerializeField] private GameObject closedDoorModel;
        [Tooltip("Model shown once the door is open")]
        [SerializeField] private GameObject openDoorModel;
        [Tooltip("Wall collider that blocks movement and sight while the door is closed")]
        [SerializeField] private GameObject closedDoorBlocker;

        [SyncVar]
        private bool isOpened;

        public event Action<Door> ServerDoorOpened;

        public bool IsOpened => isOpened;

        [Server]
        public void ServerOpenDoor()
        {
            // Makes opening happen once, so ServerDoorOpened fires at most once per door.
            if (isOpened)
            {
                return;
            }
            isOpened = true;
            // Disabled here on the server, and not only in the client RPC, so that movement and
            // sight checks made on the server also see the door as open.
            closedDoorBlocker.SetActive(false);
            RpcOpenDoor();
            ServerDoorOpened?.Invoke(this);
        }

        [ClientRpc]
        private void RpcOpenDoor()
        {
            closedDoorBlocker.SetActive(false);
            closedDoorModel.SetActive(false);
            openDoorModel.SetActive(true);
        }

        public bool HandleRaycast()
        {
            // A disabled or already opened door does not claim the pointer.
            if (!enabled || isOpened)
            {
                return false;
            }
            HeroController hero = GetHeroBesideDoor();
            if (hero == null)
            {
                return false;
            }
            if (Input.GetMouseButtonDown(0))
            {
                hero.OpenDoor(this);
            }
            return true;
        }

        // The local player's hero whose turn it is, if it stands in a cell beside the door.
        private HeroController GetHeroBesideDoor()
        {
            TurnManager turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null || !turnManager.CurrentTurn.IsPlayerTurn || turnManager.CurrentTurn.HeroGameObject == null)
            {
                return null;
            }
            HeroController hero = turnManager.CurrentTurn.HeroGameObject.GetComponent<HeroController>();
            // The hero must be owned by this client, must not be busy, and must be allowed by its
            // turn validator to open doors.
            if (hero == null || !hero.hasAuthority || hero.Busy || !CanOpenDoorsTurnValidator.CanOpenDoors(hero.gameObject))
            {
                return null;
            }
            Vector3 offset = hero.transform.position - transform.position;
            offset.y = 0;
            // Only horizontal distance counts. A door between two cells sits 0.5 from each
            // neighbouring cell centre, so an offset of (0.5, 0, 0) passes and an offset of (1.5,
            // 0, 0) fails.
            return offset.magnitude <= 0.6f ? hero : null;
        }
    }
}
