/*
 * Holds Rock Skin on a hero. The server switches it on, and while on it adds one defend die in the
 * add/subtract phase of the defend dice modifiers. Any loss of health switches it off.
 */
using System.Collections;
using com.ixvoto.gameplay.characters;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Rock Skin on a hero: one extra defend die, until the hero is wounded.
    /// </summary>
    public class SpellEffectRockSkin : NetworkBehaviour, IHeroDefendDiceModifier, IHealthUpdateAware
    {
        [SyncVar]
        private bool spellActive;

        [Server]
        public void SetSpellActive(bool active)
        {
            spellActive = active;
        }

        public int GetModifiedDefendDice(int updatePhase, int currentDice, GameObject hero, GameObject enemy, out bool isBuffed, out bool isDebuffed)
        {
            isBuffed = spellActive && updatePhase == HeroDefendDice.DEFEND_DICE_MODIFIER_PHASE_ADDSUB;
            isDebuffed = false;
            return isBuffed ? currentDice + 1 : currentDice;
        }

        public IEnumerator HealthUpdated(int healthChange, int healthFinal)
        {
            if (healthChange < 0)
            {
                // Only a negative change ends the spell, so healing or a zero change keeps the
                // extra die.
                spellActive = false;
            }
            yield break;
        }
    }
}
