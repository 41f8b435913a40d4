/*
 * Runs a quest in which the heroes start without their gear or usable spells and must search one
 * treasure room to get them back before the stairway lets them leave. On server start it registers
 * room 14 as a special treasure room. After a delay, it moves each hero's equipped and carried
 * items into per-hero dictionaries keyed by hero type. A hero who searches room 14 gets back only
 * their own items and has their spell used-flags cleared. Their hero type is then added to a
 * synced set, which the client-side movement check reads when they try to leave. Killing the enemy
 * named Grak puts a fixed item into the killer's inventory.
 */
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.spells;
using Mirror;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static com.ixvoto.quest.common.QuestBase;

namespace com.ixvoto.quest
{
    public class LegacyoftheOrcWarlord : common.QuestBase
    {
        /// <summary>
        /// Filled once by StoreHeroItems. Each hero type can be stored only once, since
        /// Dictionary.Add throws on a duplicate key.
        /// </summary>
        private Dictionary<HeroType, List<EquipableItem>> stolenEquipment = new Dictionary<HeroType, List<EquipableItem>>();
        private Dictionary<HeroType, List<InventoryItem>> stolenItems = new Dictionary<HeroType, List<InventoryItem>>();
        /// <summary>
        /// A Mirror SyncHashSet, so server-side additions reach clients, where PremovementHeroCheck
        /// reads them.
        /// </summary>
        private SyncHashSet<HeroType> allowExitHeroes = new SyncHashSet<HeroType>();

        public override void OnStartServer()
        {
            base.OnStartServer();

            RegisterTreasureCells();

            // the inventory components seem to not be fully setup at the very first
            // call to OnStartServer.  So delay a bit before storing the
            // items.
            Invoke(nameof(StoreHeroItems), 3f);
        }

        public override string GetQuestInstructions()
        {
            return "Ulag's foul offspring, Grak, has sworn revenge on those who killed his father. " +
                "Although it has taken him several months, he has finally tracked you down (all four Heroes) and captured you " +
                "in an ambush. Now you are all held prisoner in his dungeons while he decides when and how you " +
                "will meet your fate. While the guard sleeps outside your cell, you manage to pick the lock with an old rat bone. You must find your equipment and escape to the stairway.";
        }

        public override string GetQuestName()
        {
            return "Legacy of the Orc Warlord";
        }

        [Server]
        public override void SpellDraftCompleted()
        {
            // Marks every spell in every SpellInventory in the scene as used, so no hero can cast
            // until RestoreEquipment clears the flags for that hero.
            foreach (var spellInventory in GameObject.FindObjectsOfType<SpellInventory>())
            {
                // Keys are copied first so the marking loop below does not enumerate SpellStatuses
                // while marking.
                List<SpellCard> spells = new List<SpellCard>();
                foreach (var spell in spellInventory.SpellStatuses)
                {
                    spells.Add(spell.Key);
                }

                foreach (var spell in spells)
                {
                    spellInventory.ServerMarkSpellUsed(spell, true);
                }
            }
        }


        [Server]
        private void StoreHeroItems()
        {
            // Unequip all the heroes and store their items in our local
            // dict for later recovery.
            foreach (var equipment in GameObject.FindObjectsOfType<Equipment>())
            {
                // Snapshot of the equipped items, taken before the slots are emptied below.
                Dictionary<EquipLocation, EquipableItem> items = equipment.GetAllItems();

                HeroType hero = equipment.GetComponent<HeroActor>().HeroType;

                stolenEquipment.Add(hero, new List<EquipableItem>());

                foreach (var item in items)
                {
                    stolenEquipment[hero].Add(item.Value);
                }

                // Walks every EquipLocation value rather than the snapshot's keys, removing only
                // slots that currently hold an item.
                foreach (EquipLocation slot in (EquipLocation[])Enum.GetValues(typeof(EquipLocation)))
                {
                    if (equipment.GetItemInSlot(slot) != null)
                    {
                        equipment.RemoveItem(slot);
                    }
                }
            }

            // Each Inventory must share its object with a HeroActor; otherwise GetComponent
            // returns null and reading HeroType throws.
            foreach (Inventory inventory in GameObject.FindObjectsOfType<Inventory>())
            {
                HeroType hero = inventory.GetComponent<HeroActor>().HeroType;

                stolenItems.Add(hero, new List<InventoryItem>());

                foreach (InventoryItem item in inventory.GetAllItems())
                {
                    stolenItems[hero].Add(item);
                }
                // Removal runs over the copied list, not the inventory itself, so the inventory is
                // never changed while it is being enumerated.
                foreach (InventoryItem item in stolenItems[hero])
                {
                    inventory.RemoveItem(item);
                }
            }
        }

        [Server]
        private void RestoreEquipment(GameObject hero)
        {

            // Throws KeyNotFoundException if StoreHeroItems has not yet run, for example if room
            // 14 is searched within the first three seconds.
            HeroType heroType = hero.GetComponent<HeroActor>().HeroType;

            Equipment equipment = hero.GetComponent<Equipment>();
            foreach (EquipableItem item in stolenEquipment[heroType])
            {
                // Each item returns to the slot it reports as allowed, not necessarily the slot it
                // was taken from.
                equipment.AddItem(item.GetAllowedEquipLocation(), item);
            }

            Inventory inventory = hero.GetComponent<Inventory>();
            foreach (InventoryItem item in stolenItems[heroType])
            {
                inventory.AddItem(item);
            }

            SpellInventory spellInventory = hero.GetComponent<SpellInventory>();
            List<SpellCard> spells = new List<SpellCard>();
            foreach (var spell in spellInventory.SpellStatuses)
            {
                spells.Add(spell.Key);
            }

            // Passing false reverses the marking done in SpellDraftCompleted, for this hero only.
            foreach (var spell in spells)
            {
                spellInventory.ServerMarkSpellUsed(spell, false);
            }
        }

        [Server]
        private void RegisterTreasureCells()
        {
            // UnlimitedSearchHandler lets the room be searched repeatedly, so each hero can
            // recover their own belongings there.
            specialTreasureRooms.Add(14, new QuestRoomSpecialTreasure { Quest = this, UnlimitedSearchHandler = true, TreasureSearchHandler = TreasureRoomAHandler });

        }

        [Server]
        private IEnumerator TreasureRoomAHandler(GameObject hero)
        {
            RpcMessageBox("Equipment Cupboard", "You find your belongings in the cupboard.\nEach Hero will need to recover his own belongings.");
            RestoreEquipment(hero);
            // Adding the hero type here is what later lets that hero pass the client-side stairway
            // check.
            allowExitHeroes.Add(hero.GetComponent<HeroActor>().HeroType);
            yield return null;
        }

        [Server]
        public override void NotifyHeroStarted(GameObject hero)
        {
            // Records room 4 for this hero in the base class's treasure search tracking.
            treasureSearchTracking.Add(new TreasureSearchTrack { player = hero, roomId = 4 });

        }

        [Client]
        public override PremovementHeroCheckResults PremovementHeroCheck(HeroActor heroActor, Vector3Int initialPosition, Vector3Int newPosition)
        {
            // The lambda ignores its argument and tests the captured heroActor. When the helper
            // returns a value, it replaces the base check.
            PremovementHeroCheckResults? result = CheckStairwayExitAttempt(heroActor, initialPosition, newPosition, (hero) => { return allowExitHeroes.Contains(heroActor.HeroType); },
                "Quest requirements have not been completed.\n\nYou must seek out your equipment before leaving.");
            if (result != null)
            {
                return (PremovementHeroCheckResults)result;
            }


            return base.PremovementHeroCheck(heroActor, initialPosition, newPosition);
        }

        [Server]
        public override ActorEnterCellFeedback ActorEnteredCell(GameObject actorObject, Vector3Int actorPos)
        {
            // The server-side overload takes no exit condition; when it returns a value, that
            // value is used instead of the base feedback.
            ActorEnterCellFeedback? result = CheckStairwayExitAttempt(actorObject, actorPos);
            if (result != null)
            {
                return (ActorEnterCellFeedback)result;
            }

            return base.ActorEnteredCell(actorObject, actorPos);
        }

        [Server]
        public override void HeroKilledEnemy(GameObject hero, GameObject enemy)
        {
            // Exact string match, so only an enemy named exactly "Grak" triggers the reward.
            if (enemy.GetComponent<EnemyActor>().EnemyName == "Grak")  // Do not localize
            {
                Inventory inventory = hero.GetComponent<Inventory>();
                if (inventory != null)
                {
                    // The reward goes to the hero who dealt the killing blow.
                    inventory.AddItem(InventoryItem.GetFromID("0d9aebd1-e001-45d2-a628-7349fbc27c52")); // Do not localize
                }
                else
                {
                    // Without an Inventory no item is given, but the message box below is still
                    // shown.
                    Debug.LogError("Hero " + hero.name + " does not have an Inventory component"); // Do not localize
                }

                RpcMessageBox("Death of Grak", "Upon dealing the killing blow to Grak, he falls to the\nground dead.  You strip his \"Wizard's Cloak\" from his\nbody and put it into your inventory.");
            }
        }
    }
}
