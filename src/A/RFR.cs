using UnityEngine;

namespace A
{
    /// <summary>
    /// Passes errors and exceptions the engine logs on to the crash reporter.
    /// </summary>
    public static class RFR
    {
        public static void Z(string condition, string stackTrace, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
                Fabric.Crashlytics.Crashlytics.RecordCustomException(type.ToString(), condition, stackTrace);
        }
    }
}
