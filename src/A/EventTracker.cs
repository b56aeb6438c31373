/*
 * Reports each analytics event or timing as a single line in the Unity log.
 */
using UnityEngine;

namespace A
{
    /// <summary>
    /// Analytics events and timings, written to the log.
    /// </summary>
    public static class EventTracker
    {
        public static void TrackEvent(EventCategory category, string action, string label, long? value)
        {
            // A null value concatenates as empty text, so the line then ends with a space.
            Debug.Log("Event " + category + "/" + action + " " + label + " " + value);
        }

        public static void TrackTiming(TimingCategory category, double seconds, string name, string label)
        {
            Debug.Log("Timing " + category + "/" + name + " " + label + " " + seconds + " s");
        }
    }
}
