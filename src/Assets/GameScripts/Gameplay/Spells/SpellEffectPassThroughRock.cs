using com.ixvoto.gameplay.characters;
using Mirror;

namespace com.ixvoto.gameplay.spells
{
    public class SpellEffectPassThroughRock : NetworkBehaviour
    {
        [SyncVar]
        bool spellActive;

        public bool SpellActive
        {
            get => spellActive;
        }

        [SyncVar]
        bool movingStarted;
        public bool MovingStarted
        {
            get => movingStarted; set => movingStarted = value;
        }

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
            movingStarted = false;
        }
    }
}
