using Fabric.Crashlytics;

namespace A
{
    /// <summary>
    /// Hands a deliberate crash and the breadcrumbs before it to the crash reporter.
    /// </summary>
    public static class CrashMe
    {
        public static void Crash()
        {
            Crashlytics.Crash();
        }

        public static void LeaveBreadcrumb(string category, string message)
        {
            Crashlytics.Log(category + ": " + message);
        }
    }
}
