/*
 * Keeps, for each spell ID, whether a hero's drafted spell has been used, synced from server to
 * clients. SpellStatuses turns the IDs back into SpellCards on every read.
 */
using System.Collections.Generic;
using System.Linq;
using Mirror;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// The spells a hero drafted, each with whether it has been used.
    /// </summary>
    public class SpellInventory : NetworkBehaviour
    {
        private readonly SyncDictionary<string, bool> spellsUsed = new SyncDictionary<string, bool>();

        public IReadOnlyDictionary<SpellCard, bool> SpellStatuses => spellsUsed.ToDictionary(spell => SpellCard.GetFromID(spell.Key), spell => spell.Value);

        [Server]
        public void ServerAddSpellFamily(SpellFamily family)
        {
            foreach (SpellCard spell in SpellCard.GetAllItems().Where(spell => spell.GetSpellFamily() == family))
            {
                // Adding a family again resets its spells to unused instead of duplicating them.
                spellsUsed[spell.GetItemId()] = false;
            }
        }

        [Server]
        public void ServerMarkSpellUsed(SpellCard spell, bool used = true)
        {
            // Spells the hero never drafted are ignored, and so is null.
            if (spell != null && spellsUsed.ContainsKey(spell.GetItemId()))
            {
                spellsUsed[spell.GetItemId()] = used;
            }
        }
    }
}
