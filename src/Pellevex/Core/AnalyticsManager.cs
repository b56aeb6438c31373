using System.Collections.Generic;
using Fabric.Answers;

namespace Pellevex.Core
{
    public static class AnalyticsManager
    {
        /// <summary>
        /// Sends the event under its action's name, with its category as an attribute.
        /// </summary>
        public static void SendEvent(EventCategory category, string action)
        {
            Answers.LogCustom(action, new Dictionary<string, object> { { "category", category.ToString() } });
        }
    }
}
