/*
 * Accepts begin-drag, drag and end-drag events and ignores all of them. The EventSystem sends
 * drags to the nearest object that handles them, so drags that start here stop here and never
 * reach a parent handler.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class AVE : UnityEngine.MonoBehaviour, UnityEngine.EventSystems.IEventSystemHandler, UnityEngine.EventSystems.IDragHandler, UnityEngine.EventSystems.IBeginDragHandler, UnityEngine.EventSystems.IEndDragHandler
    {
        public void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            return;
        }
        public void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            return;
        }
        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            return;
        }
    }
}
