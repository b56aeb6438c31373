using System;

namespace A
{
    /// <summary>
    /// Invoke helpers that do nothing when the delegate is null.
    /// </summary>
    public static class ActionUtils
    {
        public static void SafeInvoke(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
