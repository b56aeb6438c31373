using UnityEngine;

namespace A
{
    /// <summary>
    /// The racing game's log: CA turns on the debug messages, YA logs and XA reports a fault.
    /// </summary>
    public static class SBR
    {
        public static bool CA;

        public static void YA(string message)
        {
            Debug.Log(message);
        }

        public static void XA(string message)
        {
            Debug.LogError(message);
        }
    }
}
