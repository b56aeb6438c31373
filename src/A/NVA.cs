/*
 * Generic enumerable contract that adds a membership test, Contains, and an element Count.
 */
using System.Collections;
using System.Collections.Generic;
namespace A {
    public interface NVA<T> : IEnumerable, IEnumerable<T> {
        bool Contains(T item);
        int Count { get; }
    }
}
