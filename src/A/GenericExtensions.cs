/*
 * Small standalone helpers over lists and sequences: random selection with Unity's generator,
 * taking a prefix from a list enumerator, formatting a sequence as bracketed comma-separated text,
 * and splitting a list by a predicate. None keeps state between calls.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace A {
    public static class GenericExtensions {
        public static T PickOneRandomly<T>(this IList<T> list) {
            int count = list.Count;
            if (count == 0) {
                throw new Exception("Tried to pick a entry from an empty list");
            }

            // Unity's integer Range excludes the upper bound, so for count 3 the index is 0, 1 or
            // 2.
            return list[UnityEngine.Random.Range(0, count)];
                
        }

        /// <summary>
        /// List&lt;T&gt;.Enumerator is a struct passed by value, so only this copy advances.
        /// MoveNext is tested before index, so one extra element is consumed once index reaches 0.
        /// A negative index makes the capacity argument throw.
        /// </summary>
        public static List<T> Take<T>(List<T>.Enumerator it, int index) {
            var result1 = new List<T>(index);
            while (it.MoveNext() && index > 0) {
                result1.Add(it.Current);
                --index;
            }

            return result1;
        }

        public static string Debug<T>(this IEnumerable<T> list) {
            var iterator = list.GetEnumerator();
            if (!iterator.MoveNext()) {
                return "[]";
            }

            var debug = new StringBuilder();
            debug.Append('[');
            do {
                // Before the first item the builder holds only the opening bracket, so a length
                // above one means an item has already been written and needs a comma after it.
                if (debug.Length > 1) {
                    debug.Append(',');
                }

                debug.Append(iterator.Current);
            } while (iterator.MoveNext());

            debug.Append(']');
            return debug.ToString();
        }
        
        public static string Debug<T>(this IEnumerable<T> list, Func<T, string> f) {
            var iterator = list.GetEnumerator();
            if (!iterator.MoveNext()) {
                return "[]";
            }

            var debug = new StringBuilder();
            debug.Append('[');
            do {
                if (debug.Length > 1) {
                    debug.Append(',');
                }

                debug.Append(f(iterator.Current));
            } while (iterator.MoveNext());

            debug.Append(']');
            return debug.ToString();
        }
        
        /// <summary>
        /// Kept items go into a new list that replaces the caller's variable through ref, so other
        /// references to the old list still see every item. Example: [1,2,3,4] with an even test
        /// leaves the caller [1,3] and returns [2,4].
        /// </summary>
        public static List<T> RemoveAll<T>(ref List<T> list, Func<T, bool> pred) {
            var removed = new List<T>();
            var newList = new List<T>(list.Count);

            for (var i = 0; i < list.Count; i++) {
                var item = list[i];
                if (pred(item)) {
                    removed.Add(item);
                }
                else {
                    newList.Add(item);
                }
            }

            list = newList;
            return removed;
        }
    }
}
