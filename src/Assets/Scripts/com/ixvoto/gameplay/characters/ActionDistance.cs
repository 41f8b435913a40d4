/*
 * Lists action distances; Mele, not None, is value zero and so the default.
 */
#nullable enable
namespace com.ixvoto.gameplay.characters
{
    public enum ActionDistance
    {
        Mele,
        Ranged,
        None,
    }
}
