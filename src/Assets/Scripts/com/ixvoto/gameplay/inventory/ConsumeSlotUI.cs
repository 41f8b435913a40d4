/*
 * Acts as a drop target that consumes a dragged consumable for the hero it came from.
 * AllowDragFrom runs first. It accepts only an inventory slot of a hero this client has authority
 * over, during that hero's player turn, and stores the hero in dragFromHero. MaxAcceptable caps
 * the drop at one consumable. AddItems asks the stored hero's HeroItemConsumer to consume the item
 * by ID.
 */
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.dragdrop;
using com.ixvoto.gameplay.turnmanagement;
using UnityEngine;
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.quest.common;

namespace com.ixvoto.gameplay.inventory
{
    public class ConsumeSlotUI : MonoBehaviour, IDragDestination<InventoryItem>
    {
        /// <summary>
        /// Written by AllowDragFrom and read by AddItems, so AddItems depends on AllowDragFrom
        /// having run for the same drag; it is stored before the later checks, even when they
        /// reject.
        /// </summary>
        GameObject dragFromHero = null;

        public int MaxAcceptable(InventoryItem item)
        { 
            if (item as ConsumableItem == null) return 0;
            // This one item ID is accepted only while QuestBase reports at least one deceased hero
            // type; with no QuestBase or an empty list the drop is refused.
            if (item.GetItemID() == "4c369156-1652-4f79-9cc6-577bcc12a29f")
            {
                var questBase = Object.FindObjectOfType<QuestBase>();
                if (questBase == null) return 0;
                if (questBase.GetDeceasedHeroTypes().Count() == 0) return 0;
            }
            return 1;
        }

        public void AddItems(InventoryItem item, int number)
        {
            var consumer = dragFromHero.GetComponent<HeroItemConsumer>();
            if (consumer != null)
            {
                consumer.InitiateConsumeItem(item.GetItemID());
            }
        }

        public bool AllowDragFrom(IDragSource<InventoryItem> source)
        {
            InventorySlotUI heroInventorySlot = source as InventorySlotUI; 
            if (heroInventorySlot == null) return false;

            dragFromHero = heroInventorySlot.GetHero();
            if (dragFromHero == null) return false;

            HeroActor heroActor = dragFromHero.GetComponent<HeroActor>();
            if (heroActor == null) return false;
            if (heroActor.hasAuthority == false) return false;

            var turnManager = FindObjectOfType<TurnManager>();
            if (turnManager == null) return false;
            if (!turnManager.CurrentTurn.IsPlayerTurn) return false;

            if (turnManager.CurrentTurn.HeroGameObject != dragFromHero) return false;

            return true;
        }
    }
}
