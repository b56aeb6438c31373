namespace A
{
    /// <summary>
    /// Debug output that is written only while IsEnabled is set.
    /// </summary>
    public static class GuardedDebug
    {
        public static bool IsEnabled;

        public static void Log(string message)
        {
            if (IsEnabled)
            {
                UnityEngine.Debug.Log(message);
            }
        }
    }
}
