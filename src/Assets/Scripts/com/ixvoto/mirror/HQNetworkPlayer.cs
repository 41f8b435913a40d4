using Mirror;

namespace com.ixvoto.mirror
{
    /// <summary>
    /// The player object of a connection: the lobby assigns heroes to it, and the heroes are spawned with its connection's authority.
    /// </summary>
    public class HQNetworkPlayer : NetworkBehaviour
    {
    }
}
