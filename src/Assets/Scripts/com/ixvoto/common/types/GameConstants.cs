/*
 * Holds the allowed range for the amount of movement dice, from one to six.
 */
#nullable enable
namespace com.ixvoto.common.types
{
    public static class GameConstants
    {
        public const int MIN_MOVEMENT_DICE_AMOUNT = 1;
        public const int MAX_MOVEMENT_DICE_AMOUNT = 6;
    }
}
