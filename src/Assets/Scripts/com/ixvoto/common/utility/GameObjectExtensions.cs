using UnityEngine;

namespace com.ixvoto.common.utility
{
    public static class GameObjectExtensions
    {
        /// <summary>
        /// Creates a copy of the prefab placed at, and parented to, the given transform.
        /// </summary>
        public static GameObject InstantiateAtPosition(this GameObject prefab, Transform position)
        {
            return Object.Instantiate(prefab, position.position, position.rotation, position);
        }

        /// <summary>
        /// Finds the first child (at any depth) of the object with the given tag.
        /// </summary>
        public static GameObject FindGameObjectChildWithTag(this GameObject parent, string tag)
        {
            foreach (Transform child in parent.transform)
            {
                if (child.CompareTag(tag))
                {
                    return child.gameObject;
                }
                GameObject found = child.gameObject.FindGameObjectChildWithTag(tag);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
