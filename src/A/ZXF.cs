using System;
using System.Collections.Generic;
using System.Linq;

namespace A {
    /// <summary>
    /// Helpers on collections.
    /// </summary>
    public static class ZXF {
        private static readonly Random random = new Random();

        /// <summary>
        /// The items in brackets, separated by commas: [a, b, c].
        /// </summary>
        public static string KA<T>(IEnumerable<T> items, Func<T, string> format = null) {
            return "[" + string.Join(", ", items.Select(item => format != null ? format(item) : Convert.ToString(item))) + "]";
        }

        /// <summary>
        /// An item picked at random.
        /// </summary>
        public static T I<T>(IList<T> items) {
            return items[random.Next(items.Count)];
        }
    }
}
