using UnityEngine;
using UnityEngine.EventSystems;

namespace com.ixvoto.gameplay.dragdrop
{
    /// <summary>
    /// An item the player drags from the source it sits in to a destination under the pointer. The drop asks the
    /// source whether it may go there, the destination whether it takes from that source and how many it accepts,
    /// and only then moves them.
    /// </summary>
    public abstract class DragItem<T> : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler where T : class
    {
        private IDragSource<T> source;

        public bool DraggingAllowed { get; set; } = true;

        public void OnBeginDrag(PointerEventData eventData)
        {
            source = GetComponentInParent<IDragSource<T>>();
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            IDragDestination<T> destination = eventData.pointerEnter == null ? null : eventData.pointerEnter.GetComponentInParent<IDragDestination<T>>();
            if (!DraggingAllowed || source == null || destination == null || ReferenceEquals(destination, source))
            {
                return;
            }
            if (!source.AllowDragTo(destination) || !destination.AllowDragFrom(source))
            {
                return;
            }
            T item = source.GetItem();
            int number = Mathf.Min(destination.MaxAcceptable(item), source.GetNumber());
            if (item == null || number <= 0)
            {
                return;
            }
            source.RemoveItems(number);
            destination.AddItems(item, number);
        }
    }
}
