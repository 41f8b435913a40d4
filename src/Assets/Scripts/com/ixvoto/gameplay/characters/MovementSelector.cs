/*
 * Tile marker that reports its rounded grid position to two handlers supplied by its owner. The
 * hover handler runs on every raycast hit, and the selection handler runs when the left mouse
 * button goes down on it. The owner also recolours the tile to mark reach, path or trap.
 */
using System;
using UnityEngine;

namespace com.ixvoto.gameplay.characters
{
    /// <summary>
    /// A tile offered to the moving hero: pointing at it shows the path there, clicking it moves the hero.
    /// </summary>
    public class MovementSelector : MonoBehaviour, IRaycastable
    {
        [SerializeField] private Color reachableColor = Color.white;
        [SerializeField] private Color pathColor = Color.white;
        [SerializeField] private Color trapColor = Color.white;

        private Action<Vector3Int> hoveredHandler;
        private Action<Vector3Int> selectedHandler;

        public void RegisterNotificationHandlers(Action<Vector3Int> hovered, Action<Vector3Int> selected)
        {
            hoveredHandler = hovered;
            selectedHandler = selected;
        }

        public void SetPath(bool onPath)
        {
            SetColor(onPath ? pathColor : reachableColor);
        }

        public void SetTrap()
        {
            SetColor(trapColor);
        }

        public bool HandleRaycast()
        {
            // Rounded to whole cells, so a tile at (2.0, 0.1, 3.9) reports (2, 0, 4).
            Vector3Int position = Vector3Int.RoundToInt(transform.position);
            hoveredHandler?.Invoke(position);
            if (Input.GetMouseButtonDown(0))
            {
                selectedHandler?.Invoke(position);
            }
            // Claims the raycast even when no handlers are registered.
            return true;
        }

        private void SetColor(Color color)
        {
            // Setting material.color gives this renderer its own material instance, so recolouring
            // one tile leaves the other tiles unchanged.
            MeshRenderer meshRenderer = GetComponentInChildren<MeshRenderer>();
            if (meshRenderer != null)
            {
                meshRenderer.material.color = color;
            }
        }
    }
}
