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

        public static void SafeInvoke<T>(Action<T> action, T value)
        {
            if (action != null)
            {
                action(value);
            }
        }
    }
}
