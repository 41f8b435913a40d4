using UnityEngine;

namespace com.ixvoto.gameplay
{
    /// <summary>
    /// This class tracks if a furniture object needs to be faded in game
    /// so that the player can see where his character is.  
    /// </summary>
    public class FurnitureFader : MonoBehaviour, IRaycastable
    {
        [SerializeField]
        private Color fadeColor;

        private Color defaultColor;

        private bool objectFaded;

        private bool inSelection;

        private int selectionTick;

        /// <summary>
        /// Tracks visibility of the furniture, whether or not it has been discovered by the teams
        /// yet.  If the object is undiscovered, it should fade out when in motion.
        /// </summary>
        private com.ixvoto.gameplay.discovery.VisibilityActivator visibilityActivator;

        private void Awake()
        {
            visibilityActivator = GetComponent<com.ixvoto.gameplay.discovery.VisibilityActivator>();
        }

        private void LateUpdate()
        {
            if (visibilityActivator.IsActivated == false)
            {
                return;
            }
            // selectionTick holds the frame of the last hit. When hits arrive before LateUpdate,
            // the fade lasts while the object is hit each frame and ends on the first frame
            // without one.
            if (inSelection == true && Time.frameCount != selectionTick)
            {
                UnFadeGameObject();
                inSelection = false;
            }
        }

        public bool HandleRaycast()
        {
            if (this.enabled == false)
            {
                return false;
            }

            if(visibilityActivator.IsActivated == false)
            {
                return false;
            }

            FadeGameObject();
            inSelection = true;
            selectionTick = Time.frameCount;
            // Returns false on every path, including after fading.
            return false;
        }

        private void FadeGameObject()
        {
            if(objectFaded == true)
            {
                return;
            }

            if (GetMeshRenderer() == null)
            {
                return;
            }

            // The objectFaded guard captures defaultColor only on the first fade, so repeated hits
            // never record fadeColor as the colour to restore.
            objectFaded = true;

            // Renderer.material gives this renderer its own material instance, so only this object
            // changes colour.
            defaultColor = GetMeshRenderer().material.color;
            GetMeshRenderer().material.color = fadeColor;
        }

        private void UnFadeGameObject()
        {
            if (objectFaded == false)
            {
                return;
            }

            if (GetMeshRenderer() == null)
            {
                return;
            }

            objectFaded = false;

            GetMeshRenderer().material.color = defaultColor;
        }

        private MeshRenderer GetMeshRenderer()
        {
            // Searches this object and its children on every call. With no MeshRenderer, fading
            // and unfading do nothing and leave objectFaded unchanged.
            return GetComponentInChildren<MeshRenderer>();
        }
    }
}
