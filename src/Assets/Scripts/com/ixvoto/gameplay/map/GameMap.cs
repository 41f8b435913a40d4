/*
 * Cell index bounds for the map; if both ends count, they span 26 columns and 19 rows.
 */
#nullable enable
namespace com.ixvoto.gameplay.map
{
    public static class GameMap
    {
        public const int MinHorizontalCell = 0;
        public const int MaxHorizontalCell = 25;
        public const int MinVerticalCell = 0;
        public const int MaxVerticalCell = 18;
    }
}
