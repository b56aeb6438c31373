using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Named analytics events with their parameters, written to the log.
    /// </summary>
    public static class AppAnalytics
    {
        public static void ReportEvent(string name, Dictionary<string, object> parameters)
        {
            var text = parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
            Debug.Log("Analytics " + name + " " + text);
        }
    }
}
