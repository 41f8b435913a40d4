/*
 * Makes each hero's gold slot a draggable drag-and-drop endpoint that starts a gold transfer
 * between two heroes rather than moving items. A drop is accepted only when both slots sit under
 * hero panels with different, non-null heroes and the giving hero's Purse has authority. Accepting
 * opens the inventory's gold transfer window, so adding and removing do nothing and the item and
 * counts are fixed values.
 */
using com.ixvoto.gameplay.dragdrop;
using com.ixvoto.gameplay.inventory;
using com.ixvoto.gameplay.ui;
using UnityEngine;

namespace com.ixvoto.armory
{
    public class InventoryGoldUI : MonoBehaviour, IDragContainer<GoldItem>, IDragDestination<GoldItem>, IDragSource<GoldItem>
    {
        public void AddItems(GoldItem item, int number)
        {
        }

        public bool AllowDragFrom(IDragSource<GoldItem> source)
        {
            var goldSource = source as InventoryGoldUI;
            if (goldSource == null)
            {
                return false;
            }
            var sourceUI = goldSource.GetComponentInParent<InventoryHeroUI>();
            var thisUI = GetComponentInParent<InventoryHeroUI>();
            if (sourceUI == null || thisUI == null || sourceUI.GetHero() == null || thisUI.GetHero() == null
                || sourceUI.GetHero() == thisUI.GetHero())
            {
                return false;
            }
            var fromPurse = sourceUI.GetHero().GetComponent<Purse>();
            // The giving hero's Purse must report authority; otherwise no transfer window opens.
            if (fromPurse == null || !fromPurse.hasAuthority)
            {
                return false;
            }
            // The drop itself changes no slot; it only opens the window for the two heroes.
            GetComponentInParent<InventoryUI>().OpenGoldTransferUI(sourceUI.GetHero(), thisUI.GetHero());
            return true;
        }

        public bool AllowDragTo(IDragDestination<GoldItem> destination)
        {
            return true;
        }

        public GoldItem GetItem()
        {
            return new GoldItem();
        }

        public int GetNumber()
        {
            return 1;
        }

        public int MaxAcceptable(GoldItem item)
        {
            return 1;
        }

        public void RemoveItems(int number)
        {
        }
    }
}
