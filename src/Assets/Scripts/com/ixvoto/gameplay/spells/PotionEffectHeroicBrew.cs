using Mirror;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Heroic Brew: the hero may make two attacks this turn.
    /// </summary>
    public class PotionEffectHeroicBrew : NetworkBehaviour
    {
        [SyncVar]
        private bool potionActive;

        public bool PotionActive => potionActive;

        [Server]
        public void SetPotionActive(bool active)
        {
            potionActive = active;
        }
    }
}
