using Fabric.Crashlytics;

namespace A
{
    /// <summary>
    /// The user id and key values the crash reporter adds to its reports.
    /// </summary>
    public static class JQR
    {
        public static void WR(string userId)
        {
            Crashlytics.SetUserIdentifier(userId);
        }

        public static void VR(string key, string value)
        {
            Crashlytics.SetKeyValue(key, value);
        }
    }
}
