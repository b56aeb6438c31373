/*
 * Timing event built by chaining the setters declared here and those inherited from AER, each of
 * which returns the same instance through UA. MA checks it before use: it returns null when the
 * category is empty and returns the instance otherwise, even when the interval is zero.
 */
using P31.Meter.AnalyticsEvents;
using UnityEngine;

namespace P31.Meter.AnalyticsEvents
{
    public sealed class CER : AER<CER>
    {
        private long _interval;
        private string _category = string.Empty;
        private string _name = string.Empty;
        private string _label = string.Empty;

        public string EW()
        {
            return _category;
        }

        public CER TW(string category)
        {
            // A null category is ignored, so the previous value, which starts empty, is kept.
            if (category != null)
            {
                _category = category;
            }

            return this;
        }

        public long PW()
        {
            return _interval;
        }

        public CER BW(long value)
        {
            _interval = value;
            return this;
        }

        public string YW()
        {
            return _name;
        }

        public CER XW(string name)
        {
            if (name != null)
            {
                _name = name;
            }

            return this;
        }

        public string ZW()
        {
            return _label;
        }

        public CER SW(string label)
        {
            if (label != null)
            {
                _label = label;
            }

            return this;
        }

        public override CER UA()
        {
            return this;
        }

        public override CER MA()
        {
            // Only the category is required. For example, an interval of 500 with an empty
            // category still returns null.
            if (string.IsNullOrEmpty(_category))
            {
                Debug.LogError("No timing category provided - Timing hit cannot be sent");
                return null;
            }

            if (_interval == 0L)
            {
                Debug.Log("Interval in timing hit is 0.");
            }

            return this;
        }
    }
}
