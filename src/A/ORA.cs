using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Content of a dialog: it is shown inside a dialog frame, names itself for tracking and
    /// brings the frame (size, title, close action) it is laid out in.
    /// </summary>
    public abstract class ORA : Service
    {
        public abstract string TrackingId { get; }

        public abstract LHA Frame { get; }

        /// <summary>
        /// The buttons the dialog frame made for this content, in order.
        /// </summary>
        public readonly List<XHA> WA = new List<XHA>();

        /// <summary>
        /// Adds a button the content made itself to WA, at the front when first is set.
        /// </summary>
        protected void JFF(XHA button, bool first)
        {
            if (first)
            {
                WA.Insert(0, button);
            }
            else
            {
                WA.Add(button);
            }
        }

        public virtual bool HMA
        {
            get
            {
                return false;
            }
        }

        public virtual void GMA()
        {
        }

        public virtual void YMA()
        {
        }
    }
}
