using UnityEngine;

namespace A
{
    /// <summary>
    /// UI analytics events, written to the log.
    /// </summary>
    public static class UiAnalytics
    {
        public enum Category
        {
            Beginning,
            Gameplay,
        }

        public static void RecordUiEvent(Category category, string name)
        {
            Debug.Log("UI " + category + "/" + name);
        }
    }
}
