/*
 * Writes to the Crashlytics log. BR appends one line per event, while RecordActivityScreen and MR
 * set the screen and segment keys.
 */
using Fabric.Crashlytics;

namespace A
{
    /// <summary>
    /// Game events and the current screen, written to the crash reporter's log.
    /// </summary>
    public static class WFR
    {
        public static bool JustRegistered { get; set; }

        public static void BR(EventCategory category, string action, string label = null, string value = null)
        {
            // A null label or value adds nothing, not even a space. Action "Win" with label "L1"
            // and no value logs the category, then "Win L1".
            Crashlytics.Log(category + " " + action + (label != null ? " " + label : string.Empty)
                + (value != null ? " " + value : string.Empty));
        }

        public static void RecordActivityScreen(string screen)
        {
            Crashlytics.SetKeyValue("screen", screen);
        }

        public static void MR(string segment)
        {
            Crashlytics.SetKeyValue("segment", segment);
        }

        public static void QR()
        {
        }

        public static void UR()
        {
        }

        public static void TR()
        {
        }
    }
}
