/*
 * A searchable falling-rock trap with two phases. When a search finds it, every client briefly
 * shows its model and blinks its colour. When it is triggered, the server marks it triggered and
 * tells every client to open the falling-block dialog for the hero. Server and clients each swap
 * the falling-rock collider for the wall collider and leave the model visible.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;
using UnityEngine.EventSystems;

namespace com.ixvoto.gameplay.traps
{
    public class FallingRockTrap : SearchableTrap
    {
        
        [Tooltip("Model object which will be enabled when/if this object is located during a search")] [SerializeField] 
        private GameObject fallingRockTrapModel;

        [Tooltip("Number of times to blink this object when it is located on a search")] [SerializeField] 
        private int blinkCount = 10;

        [Tooltip("Amount of time in seconds between blinks if this item is located on a search")] [SerializeField]
        private float blinkDelaySeconds = 0.5f;

        [Tooltip("Color which to blink this model when this object is located during a search")] [SerializeField]
        private Color fallingRockTrapBlinkColor;

        [Tooltip("Collider object for the falling rock phase of this trap (prior to being triggered)")]
        [SerializeField]
        private GameObject fallingRockCollider;

        [Tooltip("Collider object for the wall phase of this trap (after being triggered)")] [SerializeField]
        private GameObject wallCollider;

        [Server]
        public override void ServerDisplaySearched()
        {
            RpcDisplaySearched();
        }

        [ClientRpc]
        private void RpcDisplaySearched()
        {
            StartCoroutine(RunDisplaySearched());
        }

        [Client]
        private IEnumerator RunDisplaySearched()
        {
            fallingRockTrapModel.SetActive(true);

            // The first MeshRenderer in this object or its children is blinked; if there is none,
            // the coroutine exits early and the model stays shown.
            var modelMeshRenderer = GetComponentInChildren<MeshRenderer>();
            if (modelMeshRenderer == null)
            {
                yield break;
            }
            
            // Reading material gives this renderer its own material instance, so the colour change
            // does not spread to other objects sharing it.
            var meshMat = modelMeshRenderer.material;
            var oldColor = meshMat.color;
            
            for (int i = 0; i < blinkCount; ++i)
            {
                // Even steps show the original colour and odd steps the blink colour; with 10
                // blinks at 0.5 s that is five blink-colour phases over five seconds.
                meshMat.color = i % 2 == 0 ? oldColor : fallingRockTrapBlinkColor;
                yield return new WaitForSeconds(blinkDelaySeconds);
            }

            meshMat.color = oldColor;
            
            fallingRockTrapModel.SetActive(false);
        }

        [Server]
        public override void ServerTriggerTrap(GameObject playerObject)
        {
            isTriggered = true;
            RpcTriggerTrap(playerObject);
            // The swap runs here and again in the RPC, so both the server's copy and each client's
            // copy change colliders.
            EnableWallDisplay();
        }

        [ClientRpc]
        private void RpcTriggerTrap(GameObject playerObject)
        {
            FindObjectOfType<FallingBlockTrapDisplayUI>().StartTripTrap(this.gameObject, playerObject.GetComponent<HeroActor>());
            EnableWallDisplay();
        }

        private void EnableWallDisplay()
        {
            fallingRockTrapModel.SetActive(true);
            fallingRockCollider.SetActive(false);
            wallCollider.SetActive(true);
        }
    }
}
