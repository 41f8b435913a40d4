/*
 * Specializes the generic drag item for gold and adds no members of its own.
 */
using com.ixvoto.gameplay.dragdrop;
using com.ixvoto.gameplay.inventory;
using UnityEngine;

namespace com.ixvoto.armory
{
    public class InventoryGoldDragItem : DragItem<GoldItem>
    {
    }
}
