using System;
using System.Collections.Generic;
using A;

namespace P31.Meter.AnalyticsEvents
{
    /// <summary>
    /// Reports "New User" progression steps only between NR and AR, each value at most once per
    /// process.
    /// </summary>
    public static class UER
    {
        public enum Category
        {
            Beginning,
            Gameplay
        }

        private static HashSet<string> _reported = new HashSet<string>();

        private static bool _tracking;

        public static void NR()
        {
            _tracking = true;
        }

        /// <summary>
        /// Reports a new user's progression step, once per value, while tracking is on.
        /// </summary>
        /// <param name="category">Category of the step.</param>
        /// <param name="value">Value of the progression dimension.</param>
        public static void RR(Category category, string value)
        {
            // Duplicates are matched by value alone, so a value already sent under one category is
            // dropped under the other.
            if (!_tracking || _reported.Contains(value))
            {
                return;
            }

            _reported.Add(value);

            string eventName = "New User";
            var dimensions = new Dictionary<string, object> {{category.ToString(), value}};

            NQR.QR(eventName, dimensions);
        }

        public static void AR()
        {
            _tracking = false;
        }
    }
}
