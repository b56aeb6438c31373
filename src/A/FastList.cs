/*
 * A growable array list that exposes its backing array and count directly. buffer may be null or
 * longer than size; only the first size slots hold items, and Add and Insert grow it on demand
 * through AllocateMore. Removal shifts later items down and clears the freed slot, while Clear
 * only resets size. ToArray trims the buffer to size and hands out that same array.
 */
namespace A {
    using System.Collections.Generic;
    using UnityEngine;

    public sealed class FastList<T> {
        public T[] buffer;
        public int size;

        public IEnumerator<T> GetEnumerator() {
            if (this.buffer != null) {
                for (int index = 0; index < this.size; index++) {
                    yield return this.buffer[index];
                }
            }
        }

        /// <summary>
        /// Only the array bounds are checked, not size, so slots past size return stale or default
        /// values.
        /// </summary>
        public T this[int index] {
            get {
                return this.buffer[index];
            }

            set {
                this.buffer[index] = value;
            }
        }

        private void AllocateMore() {
            // Doubles the capacity with a floor of 32: null becomes 32, 32 becomes 64, 64 becomes
            // 128.
            T[] newBuffer = new T[this.buffer != null ? Mathf.Max(this.buffer.Length << 1, 32) : 32];

            if (this.buffer != null && this.size > 0) {
                this.buffer.CopyTo(newBuffer, 0);
            }

            this.buffer = newBuffer;
        }

        private void Trim() {
            if (this.size > 0) {
                if (this.size < this.buffer.Length) {
                    T[] newBuffer = new T[this.size];
                    for (int index = 0; index < this.size; index++) {
                        newBuffer[index] = this.buffer[index];
                    }

                    this.buffer = newBuffer;
                }
            } else {
                this.buffer = null;
            }
        }

        /// <summary>
        /// Keeps the array and the references still in it; Release drops the array too.
        /// </summary>
        public void Clear() {
            this.size = 0;
        }

        public void Release() {
            this.size = 0;
            this.buffer = null;
        }

        public void Add(T item) {
            if (this.buffer == null || this.size == this.buffer.Length) {
                this.AllocateMore();
            }

            this.buffer[this.size++] = item;
        }

        public void Insert(int index, T item) {
            if (this.buffer == null || this.size == this.buffer.Length) {
                this.AllocateMore();
            }

            // Shifts items from index upward by one slot, working back from the end; an index at
            // or past size appends instead.
            if (index < this.size) {
                for (int current = this.size; current > index; current--) {
                    this.buffer[current] = this.buffer[current - 1];
                }

                this.buffer[index] = item;
                this.size++;
            } else {
                this.Add(item);
            }
        }

        public bool Contains(T item) {
            if (this.buffer == null) {
                return false;
            }

            EqualityComparer<T> comparer = EqualityComparer<T>.Default;

            for (int index = 0; index < this.size; index++) {
                if (comparer.Equals(this.buffer[index], item)) {
                    return true;
                }
            }

            return false;
        }

        public bool Remove(T item) {
            if (this.buffer != null) {
                EqualityComparer<T> comparer = EqualityComparer<T>.Default;

                for (int index = 0; index < this.size; index++) {
                    if (!comparer.Equals(this.buffer[index], item)) {
                        continue;
                    }

                    // Only the first equal item is removed, and the freed last slot is reset to
                    // default.
                    this.size--;
                    this.buffer[index] = default(T);

                    for (int current = index; current < this.size; current++) {
                        this.buffer[current] = this.buffer[current + 1];
                    }

                    this.buffer[this.size] = default(T);
                    return true;
                }
            }

            return false;
        }

        public void RemoveAt(int index) {
            // An index at or past size is ignored.
            if (this.buffer != null && index < this.size) {
                this.size--;
                this.buffer[index] = default(T);

                for (int current = index; current < this.size; current++) {
                    this.buffer[current] = this.buffer[current + 1];
                }

                this.buffer[this.size] = default(T);
            }
        }

        public T Pop() {
            if (this.buffer != null && this.size != 0) {
                T item = this.buffer[--this.size];
                this.buffer[this.size] = default(T);

                return item;
            }

            // An empty list returns default(T), which cannot be told apart from a stored default.
            return default(T);
        }

        public T[] ToArray() {
            // After trimming, the returned array is the list's own buffer, of length size, or null
            // when empty; it stays shared with the list until the list grows.
            this.Trim();
            return this.buffer;
        }

        public delegate int CompareFunc(T left, T right);

        /// <summary>
        /// Bubble sort that swaps only when comparer returns a positive value, so equal items keep
        /// their order. Passes repeat until one makes no swap; an empty list does nothing.
        /// </summary>
        public void Sort(CompareFunc comparer) {
            int start = 0;
            int last = this.size - 1;

            bool changed = true;
            while (changed) {
                changed = false;

                for (int index = start; index < last; index++) {
                    if (comparer(this.buffer[index], this.buffer[index + 1]) > 0) {
                        T temp = this.buffer[index];
                        this.buffer[index] = this.buffer[index + 1];
                        this.buffer[index + 1] = temp;

                        changed = true;
                    } else if (!changed) {
                        // Before the first swap of a pass, start trails one slot behind, so the
                        // next pass begins just ahead of where this pass first swapped.
                        start = index == 0 ? 0 : index - 1;
                    }
                }
            }
        }
    }
}
