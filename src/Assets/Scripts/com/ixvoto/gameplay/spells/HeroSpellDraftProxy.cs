/*
 * Runs the spell draft over the network. The server clears wizardPick and tells every client to
 * open the draft UI. Each client's pick goes back to the server as a command. The Wizard's first
 * pick is recorded and shown to all clients. When the Elf then picks a different family, the
 * server gives that family to the Elf's SpellInventory and every other family to the Wizard's. It
 * then closes the draft UI everywhere and tells the quest. wizardPick exists only on the server,
 * so StartSpellDraft must run before picks count.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.quest.common;
using Mirror;
using UnityEngine;

namespace com.ixvoto.gameplay.spells
{
    /// <summary>
    /// Runs the spell draft at the start of play: the Wizard picks a spell family, the Elf picks another,
    /// and the Wizard takes the two left.
    /// </summary>
    public class HeroSpellDraftProxy : NetworkBehaviour
    {
        private SpellFamily? wizardPick;

        [Server]
        public void StartSpellDraft()
        {
            wizardPick = null;
            RpcStartSpellDraft();
        }

        [ClientRpc]
        private void RpcStartSpellDraft()
        {
            // The UI reports each pick back through SpellFamilySelected, with the family and the
            // hero making it.
            FindObjectOfType<HeroSpellDraftUI>().StartDraft(SpellFamilySelected);
        }

        [Client]
        private void SpellFamilySelected(SpellFamily family, HeroActor hero)
        {
            CmdSelectSpellFamily(family, hero.HeroType);
        }

        [Command(requiresAuthority = false)]
        private void CmdSelectSpellFamily(SpellFamily family, HeroType heroType)
        {
            if (heroType == HeroType.Wizard && wizardPick == null)
            {
                wizardPick = family;
                RpcContinueSpellDraft(family);
                return;
            }
            // Ignored here: picks from any other hero type, an Elf pick made before the Wizard has
            // picked, and an Elf pick of the Wizard's own family.
            if (heroType != HeroType.Elf || wizardPick == null || family == wizardPick)
            {
                return;
            }

            GetSpellInventory(HeroType.Elf)?.ServerAddSpellFamily(family);
            SpellInventory wizardSpells = GetSpellInventory(HeroType.Wizard);
            // This keeps every family except the Elf's, so the Wizard's own pick is included. With
            // Elf = Fire, the Wizard gets Air, Earth and Water.
            foreach (SpellFamily wizardFamily in new[] { SpellFamily.Air, SpellFamily.Earth, SpellFamily.Fire, SpellFamily.Water }.Where(f => f != family))
            {
                wizardSpells?.ServerAddSpellFamily(wizardFamily);
            }
            RpcFinishSpellDraft();

            QuestBase quest = FindObjectOfType<QuestBase>();
            if (quest != null)
            {
                quest.SpellDraftCompleted();
            }
        }

        [ClientRpc]
        private void RpcContinueSpellDraft(SpellFamily family)
        {
            FindObjectOfType<HeroSpellDraftUI>().ContinueDraft(family);
        }

        [ClientRpc]
        private void RpcFinishSpellDraft()
        {
            FindObjectOfType<HeroSpellDraftUI>().FinishDraft();
        }

        private static SpellInventory GetSpellInventory(HeroType heroType)
        {
            HeroActor hero = FindObjectsOfType<HeroActor>().FirstOrDefault(actor => actor.HeroType == heroType);
            return hero == null ? null : hero.GetComponent<SpellInventory>();
        }
    }
}
