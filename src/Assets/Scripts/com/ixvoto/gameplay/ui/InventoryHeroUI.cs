/*
 * Shows one hero's inventory panel. It searches the scene every frame for a hero of the configured
 * type until one exists. Binding sets the name, gives the hero to each equipment slot, subscribes
 * to the hero's Inventory updates and redraws the slots at once. Later changes redraw through that
 * event. The gold text is refreshed every frame from the hero's Purse.
 */
using System.Linq;
using com.ixvoto.common.types;
using com.ixvoto.gameplay.characters;
using com.ixvoto.gameplay.inventory;
using TMPro;
using UnityEngine;

namespace com.ixvoto.gameplay.ui
{
    /// <summary>
    /// The inventory panel of one hero: its name, gold, equipment slots and inventory slots.
    /// </summary>
    public class InventoryHeroUI : MonoBehaviour
    {
        [SerializeField] private HeroType heroType;
        [SerializeField] private TMP_Text heroNameText;
        [SerializeField] private TMP_Text goldText;
        [SerializeField] private EquipmentSlotUI[] equipmentSlots;
        [SerializeField] private InventorySlotUI[] inventorySlots;

        private HeroActor hero;
        private Inventory inventory;

        public GameObject GetHero()
        {
            return hero == null ? null : hero.gameObject;
        }

        private void Update()
        {
            if (hero == null)
            {
                // Once bound, the search stops. If the hero object is destroyed, Unity's null
                // comparison makes this search again.
                Bind(FindObjectsOfType<HeroActor>().FirstOrDefault(actor => actor.HeroType == heroType));
            }
            Purse purse = hero == null ? null : hero.GetComponent<Purse>();
            goldText.text = purse == null ? string.Empty : $"Gold: {purse.GetCoins()}";
        }

        private void Bind(HeroActor newHero)
        {
            if (inventory != null)
            {
                inventory.ClientInventoryUpdated -= RedrawInventory;
            }
            hero = newHero;
            heroNameText.text = hero == null ? string.Empty : hero.HeroName;
            if (hero == null)
            {
                return;
            }
            foreach (EquipmentSlotUI slot in equipmentSlots)
            {
                slot.SetHero(hero);
            }
            inventory = hero.GetComponent<Inventory>();
            // The hero needs an Inventory component; without one, subscribing here throws.
            inventory.ClientInventoryUpdated += RedrawInventory;
            RedrawInventory();
        }

        private void RedrawInventory()
        {
            for (int i = 0; i < inventorySlots.Length; i++)
            {
                // Each slot gets its own index, so slot i shows inventory position i.
                inventorySlots[i].Setup(inventory, i);
            }
        }
    }
}
