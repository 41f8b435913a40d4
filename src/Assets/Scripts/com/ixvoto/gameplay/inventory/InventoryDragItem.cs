/*
 * Drag handler for inventory items, using the generic drag-and-drop flow.
 */
using com.ixvoto.gameplay.dragdrop;

namespace com.ixvoto.gameplay.inventory
{
    public class InventoryDragItem : DragItem<InventoryItem>
    {
    }
}
