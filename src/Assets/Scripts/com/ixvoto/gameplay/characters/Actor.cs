/*
 * Empty networked base class that EnemyActor builds on for enemies.
 */
using Mirror;

namespace com.ixvoto.gameplay.characters
{
    public class Actor : NetworkBehaviour
    {
    }
}
