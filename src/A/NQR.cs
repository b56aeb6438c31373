/*
 * Forwards custom analytics events to Fabric Answers. QR and WR pass the name and attributes
 * straight through. AR logs under the category and event name joined by a space, so ("Shop",
 * "Buy") logs as "Shop Buy".
 */
using System.Collections.Generic;
using Fabric.Answers;

namespace A
{
    /// <summary>
    /// Named analytics events with their attributes.
    /// </summary>
    public static class NQR
    {
        public static void QR(string eventName, Dictionary<string, object> attributes = null)
        {
            Answers.LogCustom(eventName, attributes);
        }

        public static void WR(string eventName, Dictionary<string, object> attributes)
        {
            Answers.LogCustom(eventName, attributes);
        }

        public static void AR(string category, string eventName, string label, string value, Dictionary<string, object> attributes)
        {
            Answers.LogCustom(category + " " + eventName, attributes);
        }
    }
}
