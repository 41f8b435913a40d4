using UnityEngine;
using com.ixvoto.gameplay.map;

namespace com.ixvoto.gameplay
{
    /// <summary>
    /// Static class containing static methods which perform various operations
    /// related to collision detection on the 3D world we are using.
    /// 
    /// Provide methods for collisions between the map, entities, mouse clicks, etc.
    /// </summary>
    public static class CollisionTest
    {
        #region contants

        /// <summary>
        /// <see cref="string"/> object holding the "magic string" value
        /// representing the "Hero" layer.
        /// </summary>
        public const string HERO_LAYER_NAME = "Hero";

        /// <summary>
        /// <see cref="string"/> object holding the "magic string" value
        /// representing the "Enemy" layer.
        /// </summary>
        public const string ENEMY_LAYER_NAME = "Enemy";

        /// <summary>
        /// <see cref="string"/> object holding the "magic string" value
        /// representing the "Door" layer.
        /// </summary>
        public const string DOOR_LAYER_NAME = "Door";

        /// <summary>
        /// <see cref="string"/> object holding the "magic string" value
        /// representing the "Wall" layer.
        /// </summary>
        public const string WALL_LAYER_NAME = "Wall";

        /// <summary>
        /// <see cref="string"/> object holding the "magic string" value
        /// representing the "Stairway" layer.
        /// </summary>
        public const string STAIRWAY_LAYER_NAME = "Stairway";

        /// <summary>
        /// These names must match the project's layer names exactly, because the arrays below are
        /// turned into masks by name.
        /// </summary>
        public const string MOVEMENT_SELECTOR_LAYER_NAME = "Movement Selector";

        public const string FURNITURE_LAYER_NAME = "Furniture";

        public const string SPEAR_TRAP_LAYER_NAME = "Spear Trap";

        public const string PIT_TRAP_LAYER_NAME = "Pit Trap";

        public const string FALLING_ROCK_TRAP_LAYER_NAME = "Falling Rock Trap";

        #endregion constants

        #region layer mask arrays

        /// <summary>
        /// These arrays are shared by every caller, and readonly does not protect their elements,
        /// so the elements must never be changed. A hero may pass other heroes but not end on one:
        /// HERO is in the END array only.
        /// </summary>
        public static readonly string[] HERO_DISALLOW_MOVEMENT_PASS_ARRAY = new[] { WALL_LAYER_NAME, ENEMY_LAYER_NAME, FURNITURE_LAYER_NAME };

        /// <summary>
        /// The empty PASSTHROUGHROCK arrays mean nothing blocks. CellContains returns false for an
        /// empty array without casting, and a mask built from no names hits nothing.
        /// </summary>
        public static readonly string[] HERO_DISALLOW_MOVEMENT_PASS_PASSTHROUGHROCK_ARRAY = new string[0];

        /// <summary>
        /// The VEILOFMIST pass array leaves out ENEMY, so a hero may pass enemies. Its END array
        /// still holds ENEMY, so the hero may not stop on one.
        /// </summary>
        public static readonly string[] HERO_DISALLOW_MOVEMENT_PASS_VEILOFMIST_ARRAY = new[] { WALL_LAYER_NAME, FURNITURE_LAYER_NAME };

        public static readonly string[] HERO_DISALLOW_MOVEMENT_END_ARRAY = new[] { WALL_LAYER_NAME, ENEMY_LAYER_NAME, HERO_LAYER_NAME, FURNITURE_LAYER_NAME };

        public static readonly string[] HERO_DISALLOW_MOVEMENT_END_PASSTHROUGHROCK_ARRAY = new string[0];

        public static readonly string[] HERO_DISALLOW_MOVEMENT_END_VEILOFMIST_ARRAY = new[] { WALL_LAYER_NAME, ENEMY_LAYER_NAME, HERO_LAYER_NAME, FURNITURE_LAYER_NAME };

        /// <summary>
        /// Stairways block only passing through. They are absent from the hero END arrays, so a
        /// hero may stop on one.
        /// </summary>
        public static readonly string[] HERO_DISALLOW_MOVEMENT_THROUGH_ARRAY = new[] { STAIRWAY_LAYER_NAME };

        public static readonly string[] HERO_DISALLOW_MOVEMENT_THROUGH_PASSTHROUGHROCK_ARRAY = new string[0];

        public static readonly string[] HERO_DISALLOW_MOVEMENT_THROUGH_VEILOFMIST_ARRAY = new[] { STAIRWAY_LAYER_NAME };

        public static readonly string[] HERO_VISIBILITY_OBSTRUCTIONS_ARRAY = new[] { WALL_LAYER_NAME };

        public static readonly string[] HERO_ATTACK_OBSTRUCTIONS_ARRAY = new[] { WALL_LAYER_NAME };

        public static readonly string[] ENEMY_ATTACK_OBSTRUCTIONS_ARRAY = new[] { WALL_LAYER_NAME };

        /// <summary>
        /// Enemies may pass other enemies, but ENEMY in the END array keeps them from stopping on
        /// one.
        /// </summary>
        public static readonly string[] ENEMY_MOVEMENT_OBSTRUCTIONS_ARRAY = new[] { WALL_LAYER_NAME, HERO_LAYER_NAME, STAIRWAY_LAYER_NAME, FURNITURE_LAYER_NAME };

        public static readonly string[] ENEMY_DISALLOW_MOVEMENT_END_ARRAY = new[] { WALL_LAYER_NAME, HERO_LAYER_NAME, STAIRWAY_LAYER_NAME, FURNITURE_LAYER_NAME, ENEMY_LAYER_NAME };

        public static readonly string[] TRIGGERABLE_TRAP_ARRAY = new[] { SPEAR_TRAP_LAYER_NAME, PIT_TRAP_LAYER_NAME, FALLING_ROCK_TRAP_LAYER_NAME };

        /// <summary>
        /// Heroes and enemies block a cast as well as walls, unlike the attack arrays, which hold
        /// only walls.
        /// </summary>
        public static readonly string[] HERO_SPELL_CAST_OBSTRUCTIONS_ARRAY = new[] { HERO_LAYER_NAME, ENEMY_LAYER_NAME, WALL_LAYER_NAME };

        #endregion layer mask arrays

        #region static methods

        #region CELL CONTAINS CHECK

        #region Vector3Int

        #region fully specified

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string[] layerMask, out RaycastHit raycastHit)
        {
            // A null or empty mask casts nothing and returns false. The out hit is default, so its
            // collider is null.
            if (layerMask == null || layerMask.Length == 0)
            {
                raycastHit = new RaycastHit();
                return false;
            }
            // The cell is tested along a vertical line at its x and z, from y -100 to 100: a
            // length of 200 whatever position.y holds. A collider that does not cross that line is
            // not found, and only the first hit going upward is reported.
            var lowPos = position;
            lowPos.y = -100;
            var highPos = position;
            highPos.y = 100;
            var direction = highPos - lowPos;
            return Physics.Raycast(lowPos, direction, out raycastHit, Vector3Int.Distance(lowPos, highPos), LayerMask.GetMask(layerMask));
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string layerMask, out RaycastHit raycastHit)
        {
            // A single name is wrapped in a one-element array, so the null-or-empty check never
            // fires for it.
            return CellContains(position, new[] { layerMask }, out raycastHit);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="mapCell"><see cref="MapCell"/> for x, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(MapCell mapCell, string layerMask, out RaycastHit raycastHit)
        {
            // Horizontal maps to x and Vertical to z; the height is dropped by the vertical test
            // anyway.
            var position = new Vector3Int(mapCell.Horizontal, 0, mapCell.Vertical);
            return CellContains(position, new[] { layerMask }, out raycastHit);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="mapCell"><see cref="MapCell"/> for x, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> array for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(MapCell mapCell, string[] layerMask, out RaycastHit raycastHit)
        {
            var position = new Vector3Int(mapCell.Horizontal, 0, mapCell.Vertical);
            return CellContains(position, layerMask, out raycastHit);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> array for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="hitCollider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string[] layerMask, out Collider hitCollider)
        {
            var result = CellContains(position, layerMask, out RaycastHit hit);
            // Null when nothing on the given layers crosses the cell's line.
            hitCollider = hit.collider;
            return result;
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="hitCollider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string layerMask, out Collider hitCollider)
        {
            // Same as the array form with one layer; hitCollider is null when nothing is hit.
            var result = CellContains(position, new[] { layerMask }, out RaycastHit hit);
            hitCollider = hit.collider;
            return result;
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="cell"><see cref="MapCell"/> for x, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <param name="hitCollider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(MapCell cell, string layerMask, out Collider hitCollider)
        {
            // Same cell mapping as above: Horizontal to x, Vertical to z.
            var position = new Vector3Int(cell.Horizontal, 0, cell.Vertical);
            var result = CellContains(position, new[] { layerMask }, out RaycastHit hit);
            hitCollider = hit.collider;
            return result;
        }

        #endregion

        #region partially specified

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string[] layerMask)
        {
            // The hit is discarded; only the yes or no answer is kept.
            return CellContains(position, layerMask, out RaycastHit _);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="position"><see cref="Vector3Int"/> for x, y, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(Vector3Int position, string layerMask)
        {
            return CellContains(position, new[] { layerMask }, out RaycastHit _);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="mapCell"><see cref="MapCell"/> for x, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> array for layer mask to check against when
        /// testing for collisions.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(MapCell mapCell, string[] layerMask)
        {
            // Cell mapping as above, then the same vertical test.
            var position = new Vector3Int(mapCell.Horizontal, 0, mapCell.Vertical);
            return CellContains(position, layerMask, out RaycastHit _);
        }

        /// <summary>
        /// Does a range check above and below a cell in the map to test if the given
        /// cell contains the layer mask specified
        /// </summary>
        /// <param name="mapCell"><see cref="MapCell"/> for x, z location of cell to test for
        /// collisions.</param>
        /// <param name="layerMask"><see cref="string"/> for layer mask to check against when
        /// testing for collisions.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool CellContains(MapCell mapCell, string layerMask)
        {
            var position = new Vector3Int(mapCell.Horizontal, 0, mapCell.Vertical);
            return CellContains(position, new[] { layerMask }, out RaycastHit _);
        }

        #endregion

        #endregion

        #endregion

        #region MOUSE CONTAINS CHECK

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string[] layerMask, out RaycastHit raycastHit)
        {
            // The ray starts at the mouse position through Camera.main and has no length limit.
            // raycastHit holds data only when a collider on the listed layers is hit; otherwise it
            // is default and its collider is null. There is no empty-mask check here, so an empty
            // array gives mask 0 and always returns false.
            var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            return Physics.Raycast(ray, out raycastHit, Mathf.Infinity, LayerMask.GetMask(layerMask));
        }

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask"><see cref="string"/> for layer mask to test for collisions against</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string layerMask, out RaycastHit raycastHit)
        {
            // A single name is wrapped in a one-element array.
            return MouseIntersects(new[] { layerMask }, out raycastHit);
        }

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against</param>
        /// <param name="hitCollider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string[] layerMask, out Collider hitCollider)
        {
            // Null when the ray hits nothing on the listed layers.
            var result = MouseIntersects(layerMask, out RaycastHit hit);
            hitCollider = hit.collider;
            return result;
        }

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask"><see cref="string"/> for layer mask to test for collisions against</param>
        /// <param name="hitCollider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string layerMask, out Collider hitCollider)
        {
            // One-element array form of the collider overload.
            return MouseIntersects(new[] { layerMask }, out hitCollider);
        }

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string[] layerMask)
        {
            // Only the yes or no answer is kept.
            return MouseIntersects(layerMask, out RaycastHit _);
        }

        /// <summary>
        /// Checks if a user clicked within range of hitting the layerMask given. It then returns
        /// the <c>RaycastHit</c> anyways since a mouse click always has an intersection somewhere on the ground
        /// plane.
        /// </summary>
        /// <param name="layerMask"><see cref="string"/> for layer mask to test for collisions against</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool MouseIntersects(string layerMask)
        {
            return MouseIntersects(new[] { layerMask });
        }

        #endregion

        #region PATH CONTAINS CHECK

        #region Vector3Int

        #region fully specified

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string[] layerMask, out RaycastHit raycastHit)
        {
            // The ray runs from start toward end and is as long as their distance, so it stops at
            // the end point. A collider that already contains the start point is not reported,
            // because a raycast ignores colliders its origin is inside. An empty array gives mask
            // 0, and the result is always false.
            var direction = endPos - startPos;
            return Physics.Raycast(startPos, direction, out raycastHit, Vector3Int.Distance(startPos, endPos), LayerMask.GetMask(layerMask));
        }
        
        /// <summary>
        /// Does a collision check along the path between two <c>MapCell</c>
        /// object positions.
        /// </summary>
        /// <param name="start"><see cref="MapCell"/></param>
        /// <param name="end"><see cref="MapCell"/></param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(MapCell start, MapCell end, string[] layerMask, out RaycastHit raycastHit)
        {
            // Both cells are put at y 0, so the path is tested at board level. Horizontal maps to
            // x and Vertical to z.
            var startPos = new Vector3Int(start.Horizontal, 0, start.Vertical);
            var endPos = new Vector3Int(end.Horizontal, 0, end.Vertical);
            var direction = endPos - startPos;
            return Physics.Raycast(startPos, direction, out raycastHit, Vector3Int.Distance(startPos, endPos), LayerMask.GetMask(layerMask));
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string[] layerMask, out RaycastHit raycastHit)
        {
            // This overload keeps the y values it is given, so the path is tested at that height,
            // and a slanted path when the two heights differ.
            return Physics.Raycast(startPos, endPos - startPos, out raycastHit, Vector3.Distance(startPos, endPos), LayerMask.GetMask(layerMask));
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <param name="collider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string[] layerMask, out Collider collider)
        {
            // Null when the path hits nothing on the listed layers.
            var result = PathIntersects(startPos, endPos, layerMask, out RaycastHit hit);
            collider = hit.collider;
            return result;
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <param name="collider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string[] layerMask, out Collider collider)
        {
            // Null when the path hits nothing on the listed layers.
            var result = PathIntersects(startPos, endPos, layerMask, out RaycastHit hit);
            collider = hit.collider;
            return result;
        }

        #endregion

        #region partially specified

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos"><see cref="MapCell"/></param>
        /// <param name="endPos"><see cref="MapCell"/></param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(MapCell startPos, MapCell endPos, string[] layerMask)
        {
            // Forwards to the MapCell overload, so the path lies at y 0.
            return PathIntersects(startPos, endPos, layerMask, out RaycastHit _);
        }
        
        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string[] layerMask)
        {
            // The hit is discarded; only the yes or no answer is kept.
            return PathIntersects(startPos, endPos, layerMask, out RaycastHit _);
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">Array of layer mask arrays to test for collisions against.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string[] layerMask)
        {
            // Keeps the given heights, as the Vector3 overload with a hit does.
            return PathIntersects(startPos, endPos, layerMask, out RaycastHit _);
        }
        #endregion

        #endregion

        #region Vector3Int single layer mask

        #region fully specified

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string layerMask, out RaycastHit raycastHit)
        {
            var direction = endPos - startPos;
            // Same path test as the array form, with a one-element mask.
            return Physics.Raycast(startPos, direction, out raycastHit, Vector3Int.Distance(startPos, endPos), LayerMask.GetMask(new[] { layerMask }));
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <param name="raycastHit"><see cref="RaycastHit"/> object containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string layerMask, out RaycastHit raycastHit)
        {
            // Keeps the given heights, with a one-element mask.
            return Physics.Raycast(startPos, endPos - startPos, out raycastHit, Vector3.Distance(startPos, endPos), LayerMask.GetMask(new[] { layerMask }));
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <param name="collider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string layerMask, out Collider collider)
        {
            // Null when the path hits nothing on that layer.
            var result = PathIntersects(startPos, endPos, layerMask, out RaycastHit hit);
            collider = hit.collider;
            return result;
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <param name="collider"><see cref="Collider"/> containing collision data.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string layerMask, out Collider collider)
        {
            // Null when the path hits nothing on that layer.
            var result = PathIntersects(startPos, endPos, layerMask, out RaycastHit hit);
            collider = hit.collider;
            return result;
        }

        #endregion

        #region partially specified

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3Int</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3Int startPos, Vector3Int endPos, string layerMask)
        {
            // Only the yes or no answer is kept.
            return PathIntersects(startPos, endPos, layerMask, out RaycastHit _);
        }

        /// <summary>
        /// Does a collision check along the path between two <c>Vector3</c>
        /// object positions.
        /// </summary>
        /// <param name="startPos">
        /// <see cref="Vector3Int"/> containing beginning
        /// x, y, and z values.
        /// </param>
        /// <param name="endPos">
        /// <see cref="Vector3Int"/> containing ending
        /// x, y, and z values.
        /// </param>
        /// <param name="layerMask">String for layer mask to test for collisions against.</param>
        /// <returns><c>TRUE</c> if there is a collision, <c>FALSE</c> otherwise.</returns>
        public static bool PathIntersects(Vector3 startPos, Vector3 endPos, string layerMask)
        {
            // Only the yes or no answer is kept; the heights given are used as they are.
            return PathIntersects(startPos, endPos, layerMask, out RaycastHit _);
        }

        #endregion

        #endregion

        #endregion

        #endregion
    }
}
