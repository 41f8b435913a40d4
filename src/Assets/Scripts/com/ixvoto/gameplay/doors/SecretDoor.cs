/*
 * Keeps a secret door hidden until the server reveals it, then shows its closed model and collider
 * and turns on its regular Door script. Awake hides all three. ServerEnableDoor marks the door
 * found and broadcasts RpcEnableDoor, whose coroutine drops the model in from an offset before
 * enabling the door. A dedicated server, which gets no RPC, shows the pieces at once through
 * EnableDoor.
 */
using System.Collections;
using Mirror;
using UnityEngine;
using com.ixvoto.menu.common;

namespace com.ixvoto.gameplay.doors
{

    public class SecretDoor : NetworkBehaviour
    {

        [Tooltip("Model which shows this secret door as a closed door")]
        [SerializeField] GameObject closedDoorModel;
        [Tooltip("Collider which detects this secret door as a closed door")]
        [SerializeField] GameObject closedDoorDoorCollider;
        [Tooltip("Standard Door script for interacting with the object as a typical door")]
        [SerializeField] Door doorScript;
        [Tooltip("Locations used for searching for this secret door")]
        [SerializeField] Transform[] searchTargets;
        [Tooltip("Animation starting position for placing this game object")]
        [SerializeField] Vector3 animateFromOffset;
        [Tooltip("Duration of animation to play when placing game objects")]
        [SerializeField] float animationDuration;
        [Tooltip("Audio clip to play when object is placed")]
        [SerializeField] AudioClip piecePlacementSound;

        private SoundEffectPlayer soundEffectPlayer;

        public Transform[] SearchTargets => searchTargets;
        /// <summary>
        /// Set on the server and read by SecretDoorSearcher to skip doors already revealed.
        /// </summary>
        public bool IsFound { get; private set; }

        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();

            closedDoorModel.SetActive(false);
            closedDoorDoorCollider.SetActive(false);
            // Door interaction stays off until the door has been found.
            doorScript.enabled = false;
        }

        [Server]
        public void ServerEnableDoor()
        {
            IsFound = true;
            if (NetworkManager.singleton.mode == NetworkManagerMode.ServerOnly)
                EnableDoor();
            RpcEnableDoor();
        }

        [ClientRpc]
        private void RpcEnableDoor()
        {
            StartCoroutine(AnimatePlaceDoor());
        }

        [Client]
        private IEnumerator AnimatePlaceDoor()
        {
            Vector3 endPosition = closedDoorModel.transform.position;
            Vector3 startingPosition = closedDoorModel.transform.position + animateFromOffset;

            // The collider goes live right away, while the model drops from the offset into place
            // over animationDuration.
            closedDoorModel.transform.position = startingPosition;
            closedDoorDoorCollider.SetActive(true);
            closedDoorModel.SetActive(true);

            float elapsedTime = 0;
            while (elapsedTime < animationDuration)
            {
                closedDoorModel.transform.position = Vector3.Lerp(startingPosition, endPosition, elapsedTime / animationDuration);

                yield return new WaitForEndOfFrame();
                elapsedTime += Time.deltaTime;
            }
            closedDoorModel.transform.position = endPosition;
            soundEffectPlayer.PlayAudio(piecePlacementSound);
            // Enabled only after the drop and sound, so on clients the door's own behaviour starts
            // once it has landed.
            doorScript.enabled = true;
        }

        [Server]
        public void EnableDoor()
        {
            // Same end state as the client animation, without movement or sound.
            closedDoorDoorCollider.SetActive(true);
            closedDoorModel.SetActive(true);
            doorScript.enabled = true;
        }
    }
}
