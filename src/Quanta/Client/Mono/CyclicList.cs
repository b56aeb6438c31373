/*
 * A fixed-capacity ring buffer that can be used from both ends. The capacity is rounded up to a
 * power of two, so a position maps to an array slot with a bitwise AND against _mask instead of a
 * modulo. _start and _end are running positions rather than slot indexes: their difference is the
 * count, and they are masked only when a slot is read or written. When the list is full, Add
 * either throws or, with overwriteOldest, drops the front element first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Quanta.Client.Mono
{
    public class CyclicList<T> : IEnumerable<T>
    {
        /// <summary>
        /// Capacity minus one; with capacity 8 it is 7, so position 13 lands in slot 13 &amp; 7 =
        /// 5.
        /// </summary>
        private int _mask;
        private T[] _list;
        private int _start;
        private int _end;
        private bool _overwriteOldest;
        private int _capacity;

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public int Capacity
        {
            get { return _capacity; }
            private set { _capacity = value; }
        }

        public CyclicList(int size, bool overwriteOldest = false)
        {
            // Example: a size of 5 gives capacity 8, so eight elements fit, not five.
            var capacity = Mathf.NextPowerOfTwo(size);
            Capacity = capacity;
            _mask = capacity - 1;
            _overwriteOldest = overwriteOldest;
            _list = new T[capacity];
        }

        public int Count
        {
            get
            {
                return _end - _start;
            }
        }

        public bool IsFull
        {
            get 
            { 
                return Count == Capacity; 
            }
        }

        public void RemoveStart()
        {
            if (_start == _end)
            {
                throw new InvalidOperationException("The list is empty");
            }

            // The freed slot is reset to default, so the buffer keeps no reference to the removed
            // element.
            _list[_start & _mask] = default(T);
            _start++;
        }

        public void RemoveEnd()
        {
            if (_start == _end)
            {
                throw new InvalidOperationException("The list is empty");
            }

            // _end moves back first because the last element sits one position below it.
            _end--;
            _list[_end & _mask] = default(T);
        }

        /// <summary>
        /// Moves the front past number elements without clearing their slots; removing zero changes
        /// nothing. Throws when fewer than number are held.
        /// </summary>
        public void RemoveStart(int number)
        {
            var size = _end - _start;
            if (size < number)
            {
                throw new InvalidOperationException(String.Format("No enough elements to remove. Current size {0}, wanted to remove {1}", size, number));
            }

            _start += number;
        }

        public void Add(T obj)
        {
            // With overwriteOldest the newest Capacity elements are kept. Example: at capacity 4
            // holding A, B, C, D, adding E leaves B, C, D, E.
            if ((_end - _start) == Capacity)
            {
                if (_overwriteOldest)
                {
                    RemoveStart();
                }
                else
                {
                    throw new InvalidOperationException(String.Format("The list is full. Capacity: {0}", Capacity));
                }
            }

            var ind = _end & _mask;
            _list[ind] = obj;
            _end++;
        }

        /// <summary>
        /// Index 0 is the front, the oldest element still held; the setter accepts 0 to Count - 1.
        /// </summary>
        public T this[int i]
        {
            get 
            { 
                var ind = _start + i;
                if (ind > _end || i < 0)
                {
                    throw new ArgumentOutOfRangeException(String.Format("Index {0}", i));
                }
                return _list[ind & _mask]; 
            }
            set
            {
                var ind = _start + i;
                if (ind >= _end || i < 0)
                {
                    throw new ArgumentOutOfRangeException(String.Format("Index {0}", i));
                }

                _list[ind & _mask] = value;
            }
        }

        /// <summary>
        /// Returns the newest element without removing it; QueueStart returns the oldest.
        /// </summary>
        public T QueueEnd()
        {
            if ((_end - _start) <= 0)
            {
                throw new InvalidOperationException("The list is empty");
            }

            return _list[(_end - 1) & _mask];
        }

        public T QueueStart()
        {
            if ((_end - _start) <= 0)
            {
                throw new InvalidOperationException("The list is empty");
            }

            return _list[_start & _mask];
        }

        public IEnumerator<T> GetEnumerator()
        {
            // The iterator reads through the indexer, so it sees the list's current contents
            // rather than a snapshot.
            return new CyclicListIterator<T>(this);
        }

        public override string ToString()
        {
            // Shows the position range, then the elements; three elements after three front
            // removals print as "CyclicList(3..5)[a, b, c]".
            var buf = new StringBuilder("CyclicList(");
            buf.Append(_start);
            buf.Append("..");
            buf.Append(_end - 1);
            buf.Append(")[");

            var first = true;
            for (var key = _start; key < _end; key ++)
            {
                var ind = key & _mask;
                if (first)
                {
                    first = false;
                }
                else
                {
                    buf.Append(", ");
                }
                buf.Append(_list[ind]);
            }
            buf.Append("]");
            return buf.ToString();
        }

        /// <summary>
        /// Copies number elements, starting srcStart positions after the front, into dest from
        /// index 0. It checks only that the list holds at least number elements and that dest has
        /// room for them.
        /// </summary>
        internal void InternalCopy(T[] dest, int srcStart, int number)
        {
            var size = _end - _start;
            if (size < number)
            {
                throw new InvalidOperationException(String.Format("No enough elements. Current size {0}, wanted {1}", size, number));
            }

            if (dest.Length < number)
            {
                throw new InvalidOperationException(String.Format("Destination doesn't have enough room. Dest size {0}, wanted {1}", dest.Length, number));
            }

            var start = _start + srcStart; 
            var end = _start + srcStart + number;
            for (var i = start; i < end; i ++)
            {
                dest[i - start] = _list[i & _mask];
            }
        }

        public void Clear()
        {
            // Only the counters are reset; old slots keep their values until overwritten.
            _start = 0;
            _end = 0;
        }

        /// <summary>
        /// Walks positions from index 0 upward through the list's indexer; _tmp holds the value
        /// last read.
        /// </summary>
        private sealed class CyclicListIterator<TCy> : IDisposable, IEnumerator, IEnumerator<TCy>
        {
            private CyclicList<TCy> _list;

            private TCy _tmp;

            /// <summary>
            /// -1 means before the first element, and Reset returns here.
            /// </summary>
            private int _i = -1;

            public object Current
            {
                get
                {
                    return _tmp;
                }
            }

            TCy IEnumerator<TCy>.Current
            {
                get 
                { 
                    return _tmp; 
                }
            }

            internal CyclicListIterator(CyclicList<TCy> list)
            {
                _list = list;
                _tmp = default(TCy);
            }

            public void Dispose()
            {
                _list = null;
            }

            public bool MoveNext()
            {
                _i += 1;
                _tmp = _list[_i];
                return (_i < _list.Count);
            }

            public void Reset()
            {
                _i = -1;
                _tmp = default(TCy);
            }
        }
    }
}
