/*
 * Lets a List<T> serve as a stack whose top is its last element: Push appends, Peek reads the last
 * item and Pop removes it, and Peek and Pop throw InvalidOperationException on an empty list.
 */
using System;
using System.Collections.Generic;

namespace A {
    internal static class Extensions {
        public static T Peek<T>(this List<T> stack) {
            int last = stack.Count - 1;

            if (last < 0) {
                throw new InvalidOperationException("Stack underflow");
            }

            return stack[last];
        }

        public static T Pop<T>(this List<T> stack) {
            int last = stack.Count - 1;

            if (last < 0) {
                throw new InvalidOperationException("Stack underflow");
            }
            T item = stack[last];
            // Removing the last index shifts no other elements.
            stack.RemoveAt(last);

            return item;
        }

        public static void Push<T>(this List<T> stack, T item) {
            stack.Add(item);
        }
    }
}
