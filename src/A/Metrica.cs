using UnityEngine;

namespace A
{
    /// <summary>
    /// Analytics events, written to the log.
    /// </summary>
    public static class Metrica
    {
        public static void Event(EventCategory category, string action)
        {
            Debug.Log("Metrica " + category + "/" + action);
        }
    }
}
