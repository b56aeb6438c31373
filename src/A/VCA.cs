using UnityEngine;

namespace A {
    /// <summary>
    /// What the device's screen allows.
    /// </summary>
    public static class VCA {
        /// <summary>
        /// True on an HD screen, at least 720 pixels across its short side: text is drawn large
        /// enough there to need full-size font atlases.
        /// </summary>
        public static bool AA {
            get { return Mathf.Min(Screen.width, Screen.height) >= 720; }
        }
    }
}
