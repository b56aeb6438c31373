/*
 * Item event built with fluent setters, each returning the same instance, on top of AER's shared
 * custom dimensions, metrics and campaign fields. MA returns null when the transaction ID, name or
 * SKU is empty, checked in that order, and otherwise returns the instance. Category and currency
 * are never checked.
 */
using P31.Meter.AnalyticsEvents;
using UnityEngine;

namespace P31.Meter.AnalyticsEvents
{
    public sealed class VER : AER<VER>
    {
        private double _price;
        private long _quantity;
        private string _transactionId = string.Empty;
        private string _name = string.Empty;
        private string _sku = string.Empty;
        private string _category = string.Empty;
        private string _currency = string.Empty;

        public string ZV()
        {
            return _transactionId;
        }

        public VER SV(string transactionID)
        {
            // A null argument is ignored and the previous value is kept. Every string setter in
            // this class does the same, so these fields never become null.
            if (transactionID != null)
            {
                _transactionId = transactionID;
            }

            return this;
        }

        public string HV()
        {
            return _name;
        }

        public VER FV(string name)
        {
            if (name != null)
            {
                _name = name;
            }

            return this;
        }

        public string KV()
        {
            return _sku;
        }

        public VER LV(string sku)
        {
            if (sku != null)
            {
                _sku = sku;
            }

            return this;
        }

        public double NW()
        {
            return _price;
        }

        /// <summary>
        /// The price and quantity setters accept any value, including zero or negative numbers,
        /// without checks.
        /// </summary>
        public VER RW(double price)
        {
            _price = price;
            return this;
        }

        public string AW()
        {
            return _category;
        }

        public VER VW(string category)
        {
            if (category != null)
            {
                _category = category;
            }

            return this;
        }

        public long WW()
        {
            return _quantity;
        }

        public VER CW(long quantity)
        {
            _quantity = quantity;
            return this;
        }

        public string JW()
        {
            return _currency;
        }

        public VER OW(string currency)
        {
            if (currency != null)
            {
                _currency = currency;
            }

            return this;
        }

        public override VER UA()
        {
            return this;
        }

        public override VER MA()
        {
            // Only the first missing field is reported. With both the ID and the SKU empty, only
            // the transaction ID warning appears.
            if (string.IsNullOrEmpty(_transactionId))
            {
                Debug.LogWarning("No transaction ID provided - Item hit cannot be sent.");
                return null;
            }

            if (string.IsNullOrEmpty(_name))
            {
                Debug.LogWarning("No name provided - Item hit cannot be sent.");
                return null;
            }

            if (string.IsNullOrEmpty(_sku))
            {
                Debug.LogWarning("No SKU provided - Item hit cannot be sent.");
                return null;
            }

            // A zero price or quantity is logged but not rejected. For example, price 0 and
            // quantity 3, with all required strings set, logs one message and returns the
            // instance.
            if (_price == 0d)
            {
                Debug.Log("Price in item hit is 0.");
            }

            if (_quantity == 0L)
            {
                Debug.Log("Quantity in item hit is 0.");
            }

            return this;
        }
    }
}
