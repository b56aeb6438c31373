using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The overlay that stays on screen, with the header's currency counters.
    /// </summary>
    public sealed class OverlayController : MonoBehaviour
    {
        public PersistentOverlay Persistent = new PersistentOverlay();

        [Serializable]
        public sealed class PersistentOverlay
        {
            public HeaderBar Header = new HeaderBar();
        }

        [Serializable]
        public sealed class HeaderBar
        {
            public Transform MoneyTransform;
            public Transform GemsTransform;
        }
    }
}
