/*
 * Drag target: caps how many of an item it accepts, adds them, and may refuse a source.
 */
#nullable enable
namespace com.ixvoto.gameplay.dragdrop
{

    public interface IDragDestination<T> where T : class
    {
        int MaxAcceptable(T item);
        void AddItems(T item, int number);
        bool AllowDragFrom(IDragSource<T> source);
    }
}
