using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The analytics integration APSManager reports to. Each event is tagged with the player's A/B
    /// code; with TBA (verbose) on, every event is also written to the log.
    /// </summary>
    public sealed class XOF : Service
    {
        private string abCode;

        public bool TBA { get; set; }

        /// <summary>
        /// Starts the analytics user for the given A/B code.
        /// </summary>
        public void ARJ(string abCode)
        {
            this.abCode = abCode;
            this.Track("User", null);
        }

        public void YCJ(bool success)
        {
            this.Track("Registration", new Dictionary<string, object> { { "Success", success ? "true" : "false" } });
        }

        public void FRJ()
        {
            this.Track("Upgrade App Prompt", null);
        }

        public void IRJ(string location)
        {
            this.Track("Troubleshooting", new Dictionary<string, object> { { "Location", location } });
        }

        public void CRJ(string receipt, string productId, string title, double price, string currency, string store)
        {
            this.Track("Purchase", new Dictionary<string, object>
            {
                { "Product ID", productId },
                { "Title", title },
                { "Price", price },
                { "Currency", currency },
                { "Store", store }
            });
        }

        private void Track(string eventName, Dictionary<string, object> attributes)
        {
            if (attributes == null)
            {
                attributes = new Dictionary<string, object>();
            }
            if (!string.IsNullOrEmpty(this.abCode))
            {
                attributes["AB"] = this.abCode;
            }
            global::Fabric.Answers.Answers.LogCustom(eventName, attributes);
            if (this.TBA)
            {
                Debug.Log("Analytics: " + eventName);
            }
        }
    }
}
