using UnityEngine;

namespace A {
    /// <summary>
    /// The system clipboard.
    /// </summary>
    public static class ZCA {
        public static void I(string text) {
            GUIUtility.systemCopyBuffer = text;
        }
    }
}
