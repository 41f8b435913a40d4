/*
 * Keeps a set of child objects hidden until the server marks them as seen, then reveals them on
 * every client with an optional drop-in animation and placement sound. Awake hides the objects;
 * the server's ServerActivateVisible sets a one-time flag and broadcasts RpcActivateVisible. Each
 * client then shows the objects, shifts the animated object by an offset and runs a coroutine that
 * glides it back to where it started. The server and client flags are kept apart so each side
 * reveals only once.
 */
using System;
using System.Collections;
using Mirror;
using UnityEngine;
using com.ixvoto.menu.common;
using UnityEngine.Events;

namespace com.ixvoto.gameplay.discovery
{

    public class VisibilityActivator : NetworkBehaviour
    {
        [Tooltip("The sub-objects which should be activated upon being viewed")]
        [SerializeField] GameObject[] activateObjects;
        [Tooltip("The points in the world which must be viewed to trigger activation")]
        [SerializeField] Transform[] visibilityCheckPoints;
        [Tooltip("Minimum delay before the object is to be enabled")]
        [SerializeField] float initialAnimationDelayMin;
        [Tooltip("Maximum delay before the object is to be enabled")]
        [SerializeField] float initialAnimationDelayMax;
        [Tooltip("The object which should be animated during display")]
        [SerializeField] GameObject animationObject;
        [Tooltip("The starting point from which to animate the object")]
        [SerializeField] Vector3 animateFromOffset;
        [Tooltip("The duration of time for which to animate the object")]
        [SerializeField] float animationDuration;
        [Tooltip("The audio effect to play when this object is placed")]
        [SerializeField] AudioClip piecePlacementSound;

        [SerializeField] UnityEvent onVisibilityActivated = new UnityEvent();

        private Vector3 finalAnimationPosition = Vector3.zero;
        private bool isServerActivated = false;
        private bool isClientActivated = false;

        private SoundEffectPlayer soundEffectPlayer;

        public GameObject[] ActivateObjects => activateObjects;
        public Transform[] VisibilityCheckPoints => visibilityCheckPoints;
        /// <summary>
        /// Reports the server flag only, so it reflects activation as decided on the server.
        /// </summary>
        public bool IsActivated => isServerActivated;

        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();

            if (activateObjects == null)
                return;

            SetActivateObjectsState(false);
        }

        [Server]
        public void ServerActivateVisible()
        {
            if (isServerActivated)
                return;

            isServerActivated = true;
            // A dedicated server has no local client to run the RPC, so it shows the objects and
            // fires the event itself; a host gets both through the RPC below.
            if (NetworkManager.singleton.mode == NetworkManagerMode.ServerOnly)
            {
                SetActivateObjectsState(true);
                onVisibilityActivated?.Invoke();
            }
            RpcActivateVisible();
        }

        [ClientRpc]
        private void RpcActivateVisible()
        {
            if (isClientActivated)
                return;

            isClientActivated = true;
            if (activateObjects == null)
                return;

            if (animationObject != null)
            {
                // The resting position is captured before the offset is added, so the coroutine
                // knows where the piece must end up.
                this.finalAnimationPosition = animationObject.transform.position;
                animationObject.transform.position += animateFromOffset;
            }

            SetActivateObjectsState(true);

            if (animationObject != null)
                StartCoroutine(AnimationObjectPlacement());

            onVisibilityActivated?.Invoke();
        }

        [Client]
        private IEnumerator AnimationObjectPlacement()
        {
            Vector3 endingPosition = animationObject.transform.position;
            Vector3 startingPosition = finalAnimationPosition;

            // The random wait is taken only for a positive max that is not below the min; min 0.2
            // and max 0.5 waits somewhere in that range, while max 0 starts at once.
            if (initialAnimationDelayMax > 0 && initialAnimationDelayMax >= initialAnimationDelayMin)
            {
                yield return new WaitForSeconds(UnityEngine.Random.Range(initialAnimationDelayMin, initialAnimationDelayMax));
            }

            float elapsedTime = 0;

            while (elapsedTime < animationDuration)
            {
                // Moves from the offset position back to the captured resting position; with a 0.5
                // s duration, 0.25 s in puts the piece halfway. A duration of zero or less skips
                // the loop.
                animationObject.transform.position = Vector3.Lerp(endingPosition, startingPosition, elapsedTime / animationDuration);

                yield return new WaitForEndOfFrame();
                elapsedTime += Time.deltaTime;
            }
            soundEffectPlayer.PlayAudio(piecePlacementSound);
            // Snaps exactly to the resting position, since the last frame's fraction stays below
            // 1.
            animationObject.transform.position = startingPosition;
        }

        private void SetActivateObjectsState(bool newState)
        {
            if (activateObjects != null)
            {
                foreach (GameObject obj in activateObjects)
                {
                    obj.SetActive(newState);
                }
            }
        }
    }
}
