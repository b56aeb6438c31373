// Stand-in of the Adjust SDK (com.adjust.sdk): tracked events are written to the console only.
using System;
using System.Collections.Generic;
using System.Linq;

namespace com.adjust.sdk
{
    public static partial class Adjust
    {
        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null)
            {
                return;
            }
            string text = "[Adjust] event " + adjustEvent.eventToken;
            if (adjustEvent.revenue.HasValue)
            {
                text += " revenue " + adjustEvent.revenue.Value + " " + adjustEvent.currency;
            }
            if (adjustEvent.transactionId != null)
            {
                text += " transaction " + adjustEvent.transactionId;
            }
            if (adjustEvent.callbackParameters.Count > 0)
            {
                text += " {" + string.Join(", ", adjustEvent.callbackParameters.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            }
            Console.WriteLine(text);
        }
    }

    public partial class AdjustEvent
    {
        internal readonly string eventToken;
        internal readonly List<KeyValuePair<string, string>> callbackParameters = new List<KeyValuePair<string, string>>();
        internal double? revenue;
        internal string currency;
        internal string transactionId;

        public AdjustEvent(string eventToken)
        {
            this.eventToken = eventToken;
        }

        public void addCallbackParameter(string key, string value)
        {
            callbackParameters.Add(new KeyValuePair<string, string>(key, value));
        }

        public void setRevenue(double amount, string currency)
        {
            revenue = amount;
            this.currency = currency;
        }

        public void setTransactionId(string transactionId)
        {
            this.transactionId = transactionId;
        }
    }
}
