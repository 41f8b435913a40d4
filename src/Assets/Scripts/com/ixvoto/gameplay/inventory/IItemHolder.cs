/*
 * Lets any holder hand back the inventory item it carries.
 */
#nullable enable
namespace com.ixvoto.gameplay.inventory
{
    public interface IItemHolder
    {
        InventoryItem GetItem();
    }
}
