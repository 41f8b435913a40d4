using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;

namespace com.ixvoto.gameplay
{
    // Responsible for all input processing, handles what to do for keyboard 
    // mouse remote keys (for those that have implemented a remote interface)
    // highest priority gets first chance at handling a click or key press
    public class InputProcessor : MonoBehaviour
    {
        public const int ATTACK_INTERACTION_MOUSE_PRIORITY = 100;

        public delegate bool ProcessInputDelegate();

        /// <summary>
        /// Keys are kept in ascending order, so handlers run from the lowest key up. The first
        /// handler that returns true stops the rest.
        /// </summary>
        private SortedList<int, ProcessInputDelegate> keyboardProcessorList = new SortedList<int, ProcessInputDelegate>();

        private void Update()
        {
            ProcessMouse();
            ProcessKeyboard();

        }

        private void ProcessMouse()
        {
            // Ignore clicks over UI elements
            if (UnityEngine.EventSystems.EventSystem.current != null && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            {
                return;
            }

            // Get everything we hit 
            RaycastHit[] hits = RaycastAllSorted();

            // For each hit see if we are hitting a raycast handler - call the first one that does
            foreach (RaycastHit hit in hits)
            {
                // Parents and children both include the hit object itself. Union drops the
                // duplicates, so each handler is offered the hit once.
                IRaycastable[] raycastables = hit.transform.GetComponentsInParent<IRaycastable>().Union(hit.transform.GetComponentsInChildren<IRaycastable>()).ToArray();

                foreach (IRaycastable raycastable in raycastables)
                {
                    if (raycastable.HandleRaycast())
                    {
                        // The first handler that accepts consumes the click, and farther hits are
                        // never offered it.
                        return;
                    }
                }
            }
        }

        // Get all raycast hits from a mouse cick and sort them to find the closet to the camera 
        private RaycastHit[] RaycastAllSorted()
        {
            // RaycastAll returns hits in no guaranteed order. Sorting by the parallel distances
            // array puts the nearest first, so distances [5, 2] reorder the hits to [second,
            // first].
            RaycastHit[] hits = Physics.RaycastAll(GetMouseRay(), Mathf.Infinity);
            float[] distances = new float[hits.Length];
            for (int k = 0; k < hits.Length; k++)
            {
                distances[k] = hits[k].distance;
            }
            System.Array.Sort(distances, hits);
            return hits;
        }


        private static Ray GetMouseRay()
        {
            return Camera.main.ScreenPointToRay(Input.mousePosition);
        }

        private void ProcessKeyboard()
        {
            if (keyboardProcessorList == null) return;

            foreach (System.Collections.Generic.KeyValuePair<int, ProcessInputDelegate> element in keyboardProcessorList)
            {
                if (element.Value()) break;
            }

        }
        public void AddKeyboardHandler(int priority, ProcessInputDelegate handler)
        {
            // A taken priority is bumped upward until free. Adding 5 when 5 and 6 are used stores
            // the handler at 7, so removal goes by delegate, not by key.
            while (keyboardProcessorList.ContainsKey(priority))
            {
                Debug.Log(string.Format("Keyboard handler with priority of {0} already used.", priority));
                priority++;
            }
            keyboardProcessorList.Add(priority, handler);
        }

        public void RemoveKeyboardHandler(ProcessInputDelegate handler)
        {
            foreach (System.Collections.Generic.KeyValuePair<int, ProcessInputDelegate> element in keyboardProcessorList)
            {
                if (handler == element.Value)
                {
                    // Removing changes the list being enumerated, so returning at once avoids
                    // advancing the enumerator. Only the first matching entry is removed.
                    keyboardProcessorList.Remove(element.Key);
                    return;
                }
            }
        }
    }
}
