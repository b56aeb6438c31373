/*
 * Moves collections to and from NXF values: ReadInto refills a destination from a node's children
 * through a per-item parser, and ToJsonArray builds an array node by converting each item.
 */
using System;
using System.Collections.Generic;

namespace A {
    public static class JsonCollectionExtensions {
        public static void ReadInto<T>(this NXF json, ICollection<T> dest, Func<NXF, T> parser) {
            // Clearing first means a Null node leaves the destination empty rather than holding
            // old items.
            dest.Clear();
            if (json.EA == NXF.Type.Null) {
                return;
            }

            foreach (var j in json.CA) {
                try {
                    T temp = parser(j);
                    dest.Add(temp);
                } catch(ArgumentException exception) {
                    JLA.GDF("Failed to deserialize " + j + " to " + typeof(T), exception);
                }
            }
        }

        public static NXF ToJsonArray<T>(this IEnumerable<T> collection, Func<T, NXF> f) {
            var json = new NXF(NXF.Type.Array);
            foreach (var x in collection) {
                json.EF(f(x));
            }

            return json;
        }
    }
}
