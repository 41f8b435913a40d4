using UnityEngine;

namespace com.ixvoto.gameplay.action
{
    /// <summary>
    /// A board object the player selects with the pointer: it takes the pointer while selection is allowed,
    /// and a click processes the selection.
    /// </summary>
    public abstract class RaycastSelectable : MonoBehaviour, IRaycastable
    {
        public bool HandleRaycast()
        {
            if (!enabled || !ValidateSelectionAllowed())
            {
                return false;
            }
            if (Input.GetMouseButtonDown(0))
            {
                ProcessClicked();
            }
            return true;
        }

        protected abstract bool ValidateSelectionAllowed();

        protected abstract void ProcessClicked();
    }
}
