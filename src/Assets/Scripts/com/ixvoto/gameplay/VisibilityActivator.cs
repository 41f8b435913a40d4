/*
 * Keeps a set of child objects hidden until the server decides they have been seen, then shows
 * them on every client and can slide one object into place from an offset. Awake hides the objects
 * on each instance. The server marks itself activated once and sends an RPC. Each client, also
 * guarded to run once, records the object's resting position, shifts it by the offset, enables the
 * objects and animates it back. Discoverers read the server's flag through IsActivated.
 */
using System.Collections;
using com.ixvoto.menu.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay
{
    /**
     * Allows objects to become visible when seen by the players and to animate from position to position.
     */
    public class VisibilityActivator : NetworkBehaviour
    {
        [Tooltip("The sub-objects which should be activated upon being viewed")]
        [SerializeField]
        private GameObject[] activateObjects;

        [Tooltip("The points in the world which must be viewed to trigger activation")]
        [SerializeField]
        private Transform[] visibilityCheckPoints;

        [SerializeField]
        private float initialAnimationDelayMin;

        [SerializeField]
        private float initialAnimationDelayMax;

        [SerializeField]
        private GameObject animationObject;

        [SerializeField]
        private Vector3 animateFromOffset;

        [SerializeField]
        private float animationDuration;

        [SerializeField]
        private AudioClip piecePlacementSound;
        
        private Vector3 finalAnimationPosition;
        private bool isServerActivated;
        private bool isClientActivated;
        private SoundEffectPlayer soundEffectPlayer;

        public GameObject[] ActivateObjects => activateObjects;
        public Transform[] VisibilityCheckPoints => visibilityCheckPoints;
        /// <summary>
        /// Reflects only the server's flag, which is not synchronised, so it is meaningful on the
        /// server alone.
        /// </summary>
        public bool IsActivated => isServerActivated;
        
        private void Awake()
        {
            soundEffectPlayer = FindObjectOfType<SoundEffectPlayer>();
            
            if (activateObjects == null)
            {
                return;
            }
            
            //Ensure that all client objects are inactive until activated
            foreach (var activateObject in activateObjects)
            {
                activateObject.SetActive(false);
            }
        }

        [Server]
        public void ServerActivateVisible()
        {
            if (isServerActivated)
            {
                return;
            }

            isServerActivated = true;
            // In server-only mode there is no local client to receive the RPC, so the server
            // enables the objects itself; in host mode the RPC handles it.
            if (NetworkManager.singleton.mode == NetworkManagerMode.ServerOnly && activateObjects != null)
            {
                foreach (var activateObject in activateObjects)
                {
                    activateObject.SetActive(true);
                }
            }
            RpcActivateVisible();
        }

        [ClientRpc]
        private void RpcActivateVisible()
        {
            if (isClientActivated)
            {
                return;
            }

            isClientActivated = true;

            if (activateObjects == null)
            {
                return;
            }

            if (animationObject != null)
            {
                // The resting position must be saved before the offset is added, because the
                // coroutine lerps back to it.
                finalAnimationPosition = animationObject.transform.position;
                animationObject.transform.position += animateFromOffset;
            }

            foreach (var activateObject in activateObjects)
            {
                activateObject.SetActive(true);
            }

            if (animationObject != null)
            {
                StartCoroutine(AnimationObjectPlacement());
            }
        }

        [Client]
        private IEnumerator AnimationObjectPlacement()
        {
            //Delay the animation a little bit randomly to create variance.
            Vector3 startPosition = animationObject.transform.position;
            Vector3 endPosition = finalAnimationPosition;

            if (initialAnimationDelayMax > 0f &&
                initialAnimationDelayMax >= initialAnimationDelayMin)
            {
                yield return new WaitForSeconds(Random.Range(initialAnimationDelayMin, initialAnimationDelayMax));
            }

            var animationTime = 0f;
            // Progress is elapsed time over duration. With a duration of 0.5 and an offset of (0,
            // 2, 0), at 0.25 s the object is 1 unit above its resting spot. A duration of zero
            // skips the loop, so the object snaps straight into place.
            while (animationTime < animationDuration)
            {
                animationObject.transform.position = Vector3.Lerp(startPosition, endPosition, animationTime / animationDuration);
                yield return new WaitForEndOfFrame();
                animationTime += Time.deltaTime;
            }
            soundEffectPlayer.PlayAudio(piecePlacementSound);
            // The final assignment places the object exactly at the end, since the loop stops on
            // the last frame before reaching it.
            animationObject.transform.position = endPosition;
        }
    }
}
