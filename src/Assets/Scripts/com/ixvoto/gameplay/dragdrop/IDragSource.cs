/*
 * Drag origin: gives its item and count, removes a number, and may refuse a destination.
 */
#nullable enable
namespace com.ixvoto.gameplay.dragdrop
{
    public interface IDragSource<T> where T : class
    {
        T GetItem();
        int GetNumber();
        void RemoveItems(int number);
        bool AllowDragTo(IDragDestination<T> destination);
    }
}
