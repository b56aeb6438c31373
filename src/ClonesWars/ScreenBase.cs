/*
 * Base class for screens. A subclass supplies a tracking id and a frame, and can override the
 * popup and modal flags, which are both false by default, and the show and hide hooks. Elements
 * are registered in a list and attached to the frame unless attach is false.
 */
using System.Collections.Generic;

namespace ClonesWars
{
    public abstract class ScreenBase : BaseBehaviour
    {
        protected List<ScreenElement> elements = new List<ScreenElement>();

        public abstract string TrackingId { get; }

        public abstract ScreenFrame Frame { get; }

        public virtual bool AllowsPopups
        {
            get { return false; }
        }

        public virtual bool IsModal
        {
            get { return false; }
        }

        public virtual void OnShow()
        {
        }

        public virtual void OnHide()
        {
        }

        public void AddElement(ScreenElement element, bool attach = true)
        {
            elements.Add(element);
            if (attach)
            {
                Frame.Attach(element);
            }
        }

        public void ReleaseElements()
        {
            foreach (var element in elements)
            {
                // Only each element's Owner is cleared. The list keeps its entries, so released
                // elements stay registered.
                element.Owner = null;
            }
        }
    }
}
