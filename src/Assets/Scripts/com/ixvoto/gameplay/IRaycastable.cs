/*
 * Declares one method for objects that answer a raycast and return a boolean result.
 */
#nullable enable
namespace com.ixvoto.gameplay
{
    public interface IRaycastable
    {
        bool HandleRaycast();
    }
}
