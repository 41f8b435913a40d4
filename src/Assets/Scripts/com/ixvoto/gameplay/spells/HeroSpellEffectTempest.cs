using com.ixvoto.gameplay.turnmanagement;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// This behaviour represents the current Tempest spell effect on a Hero. it is used to stop the hero
    /// at the beginning of their turn.
    ///
    /// This component will be added / removed from the hero game object at runtime when the tempest spell is cast.
    /// </summary>
    public class HeroSpellEffectTempest : NetworkBehaviour
    {
        [SyncVar] private bool spellActive;

        public bool SpellActive => spellActive;

        [Server]
        public void SetSpellActive(bool state)
        {
            spellActive = state;
        }

        private void OnEnable()
        {
            // Paired with the unsubscribe in OnDisable so the static event holds no stale handler.
            TurnManager.ServerTurnStarted += TurnManager_ServerTurnStarted;
        }

        private void OnDisable()
        {
            TurnManager.ServerTurnStarted -= TurnManager_ServerTurnStarted;
        }

        [Server]
        private void TurnManager_ServerTurnStarted(TurnManager.GameTurn obj)
        {
            if (!spellActive)
            {
                return;
            }

            // The spell costs exactly one of the hero's turns and needs no roll. The flag is
            // cleared first, so the effect is spent even when no TurnManager is found.
            if (obj.IsPlayerTurn && obj.HeroGameObject == gameObject)
            {
                // Players turn: remove spell and end turn
                spellActive = false;
                var turnManager = FindObjectOfType<TurnManager>();
                if (turnManager != null)
                {
                    turnManager.EndHeroTurn(gameObject);
                }
            }
        }
    }
}
