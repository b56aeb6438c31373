/*
 * Implements the begin, during and end drag interfaces with empty bodies. Drag events that reach
 * this object stop here and don't go on to a drag handler higher in the hierarchy.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace A
{
    public sealed class NKD : MonoBehaviour, IEventSystemHandler, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }
    }
}
