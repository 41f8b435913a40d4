using Mirror;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// A monster caught in a tempest: it loses its next turn.
    /// </summary>
    public class SpellEffectTempest : NetworkBehaviour
    {
        [SyncVar]
        private bool tempestActive;

        public bool TempestActive => tempestActive;

        [Server]
        public void SetTempestActive(bool active)
        {
            tempestActive = active;
        }
    }
}
