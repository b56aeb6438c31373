// Stand-in of the Fabric SDK (Fabric.Crashlytics, Fabric.Answers): reports are written to the console only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Fabric.Crashlytics
{
    public static partial class Crashlytics
    {
        /// <summary>
        /// Fabric's Crashlytics keeps this message to send with the next crash report, while this
        /// stub only prints it and stores nothing.
        /// </summary>
        public static void Log(string message)
        {
            Console.WriteLine("[Crashlytics] " + message);
        }

        public static void SetKeyValue(string key, string value)
        {
            Console.WriteLine("[Crashlytics] " + key + " = " + value);
        }

        public static void SetUserIdentifier(string identifier)
        {
            Console.WriteLine("[Crashlytics] user " + identifier);
        }

        /// <summary>
        /// Crashlytics would record this as a non-fatal exception report, but this stub sends
        /// nothing and only prints the name, reason and stack trace.
        /// </summary>
        public static void RecordCustomException(string name, string reason, string stackTrace)
        {
            Console.WriteLine("[Crashlytics] exception " + name + ": " + reason + Environment.NewLine + stackTrace);
        }

        // A crash report is only logged; the process goes on.
        public static void Crash()
        {
            Console.WriteLine("[Crashlytics] crash requested");
        }
    }
}

namespace Fabric.Answers
{
    public static partial class Answers
    {
        public static void LogCustom(string eventName, Dictionary<string, object> customAttributes = null)
        {
            Write("custom " + eventName, customAttributes);
        }

        public static void LogLevelStart(string levelName, Dictionary<string, object> customAttributes = null)
        {
            Write("level start " + levelName, customAttributes);
        }

        public static void LogLevelEnd(string levelName, double? score = null, bool? success = null, Dictionary<string, object> customAttributes = null)
        {
            Write("level end " + levelName + (score.HasValue ? " score " + score.Value : string.Empty) + (success.HasValue ? " success " + success.Value : string.Empty), customAttributes);
        }

        public static void LogPurchase(decimal? price = null, string currency = null, bool? success = null, string itemName = null, string itemType = null, string itemId = null, Dictionary<string, object> customAttributes = null)
        {
            Write("purchase " + itemId + " (" + itemName + ") " + price + " " + currency + (success.HasValue ? " success " + success.Value : string.Empty), customAttributes);
        }

        private static void Write(string text, Dictionary<string, object> attributes)
        {
            if (attributes != null && attributes.Count > 0)
            {
                text += " {" + string.Join(", ", attributes.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            }
            Console.WriteLine("[Answers] " + text);
        }
    }
}
