/*
 * Immutable board cell built from a world position by rounding it and taking x and z. The Move
 * methods return the neighbouring cell, or null when that cell would fall outside the GameMap
 * bounds. Equality and hashing compare only the two indices, so equal cells work as dictionary
 * keys.
 */
using UnityEngine;

namespace com.ixvoto.gameplay.map
{
    /// <summary>
    /// A cell of the board, by its horizontal (x) and vertical (z) index.
    /// </summary>
    public class MapCell
    {
        public MapCell(int horizontal, int vertical)
        {
            Horizontal = horizontal;
            Vertical = vertical;
        }

        public int Horizontal { get; }

        public int Vertical { get; }

        public static MapCell of(Vector3 position)
        {
            // Rounds to the nearest cell, so (2.6, 0, -0.4) becomes cell (3, 0). Unlike the Move
            // methods, this does not check the board bounds.
            Vector3Int cell = Vector3Int.RoundToInt(position);
            return new MapCell(cell.x, cell.z);
        }

        public MapCell MoveUp()
        {
            return At(Horizontal, Vertical + 1);
        }

        public MapCell MoveDown()
        {
            return At(Horizontal, Vertical - 1);
        }

        public MapCell MoveLeft()
        {
            return At(Horizontal - 1, Vertical);
        }

        public MapCell MoveRight()
        {
            return At(Horizontal + 1, Vertical);
        }

        public static bool IsOnBoard(int horizontal, int vertical)
        {
            return horizontal >= GameMap.MinHorizontalCell && horizontal <= GameMap.MaxHorizontalCell
                && vertical >= GameMap.MinVerticalCell && vertical <= GameMap.MaxVerticalCell;
        }

        // A move off the board gives no cell.
        private static MapCell At(int horizontal, int vertical)
        {
            return IsOnBoard(horizontal, vertical) ? new MapCell(horizontal, vertical) : null;
        }

        public override bool Equals(object obj)
        {
            return obj is MapCell other && other.Horizontal == Horizontal && other.Vertical == Vertical;
        }

        public override int GetHashCode()
        {
            // Multiplying before the XOR keeps swapped indices apart: (1, 2) hashes to 397 ^ 2 =
            // 399, while (2, 1) hashes to 794 ^ 1 = 795.
            return Horizontal * 397 ^ Vertical;
        }
    }
}
