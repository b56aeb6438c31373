/*
 * Transaction event assembled by fluent setters, each returning the same instance, on top of AER's
 * shared custom dimensions, metrics and campaign fields. MA validates it before use: it returns
 * null when the transaction ID or affiliation is empty, and returns the instance otherwise.
 */
using P31.Meter.AnalyticsEvents;
using UnityEngine;

namespace P31.Meter.AnalyticsEvents
{
    public sealed class JER : AER<JER>
    {
        private double _revenue;
        private double _tax;
        private double _shipping;
        private string _transactionId = string.Empty;
        private string _affiliation = string.Empty;
        /// <summary>
        /// MA never checks the currency, so an empty currency still passes.
        /// </summary>
        private string _currency = string.Empty;

        public string ZV()
        {
            return _transactionId;
        }

        public JER SV(string transactionID)
        {
            // A null argument is ignored and the previous value, which starts empty, stays. Every
            // string setter in this class follows the same rule.
            if (transactionID != null)
            {
                _transactionId = transactionID;
            }

            return this;
        }

        public string HW()
        {
            return _affiliation;
        }

        public JER FW(string affiliation)
        {
            if (affiliation != null)
            {
                _affiliation = affiliation;
            }

            return this;
        }

        public double KW()
        {
            return _revenue;
        }

        public JER LW(double revenue)
        {
            _revenue = revenue;
            return this;
        }

        public double NC()
        {
            return _tax;
        }

        public JER RC(double tax)
        {
            _tax = tax;
            return this;
        }

        public double AC()
        {
            return _shipping;
        }

        public JER VC(double shipping)
        {
            _shipping = shipping;
            return this;
        }

        public string JW()
        {
            return _currency;
        }

        public JER OW(string currency)
        {
            if (currency != null)
            {
                _currency = currency;
            }

            return this;
        }

        public override JER UA()
        {
            return this;
        }

        public override JER MA()
        {
            // The transaction ID is checked before the affiliation. With both empty, only the ID
            // warning is logged before null is returned.
            if (string.IsNullOrEmpty(_transactionId))
            {
                Debug.LogWarning("No transaction ID provided - Transaction hit cannot be sent.");
                return null;
            }

            if (string.IsNullOrEmpty(_affiliation))
            {
                Debug.LogWarning("No affiliation provided - Transaction hit cannot be sent.");
                return null;
            }

            // A zero revenue, tax or shipping only logs a message. For example,
            // SV("T1").FW("store") with no amounts set logs three messages and still returns the
            // instance.
            if (_revenue == 0d)
            {
                Debug.Log("Revenue in transaction hit is 0.");
            }

            if (_tax == 0d)
            {
                Debug.Log("Tax in transaction hit is 0.");
            }

            if (_shipping == 0d)
            {
                Debug.Log("Shipping in transaction hit is 0.");
            }

            return this;
        }
    }
}
