/*
 * Fixed-size ring buffer. head and tail are ever-growing counters, the element count is tail -
 * head, and each counter maps to a slot by AND with mask. That mapping works because the capacity
 * is rounded up to a power of two. Items are pushed at the tail by QV and removed from either end;
 * when the buffer is full, QV either drops the oldest item or throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public class TVN<T> : IEnumerable<T>
	{
		public int Capacity
		{
			get => capacity;
			private set => capacity = value;
		}

		private int mask;
		private T[] items;
		private int head;
		/// <summary>
		/// In the default unchecked context, counter overflow does no harm: tail - head and &amp;
		/// mask still give the right count and slot.
		/// </summary>
		private int tail;
		private bool overwrite;
		private int capacity;

		public TVN(int size, bool overwriteWhenFull = false)
		{
			// For example, size 5 gives capacity 8 and mask 7, and counter 13 then maps to slot 13
			// & 7 = 5.
			var p2Size = Mathf.NextPowerOfTwo(size);
			Capacity = p2Size;
			mask = p2Size - 1;
			overwrite = overwriteWhenFull;
			items = new T[p2Size];
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		[PublicAPI]
		public int YV => tail - head;

		[PublicAPI]
		public bool PV => YV == Capacity;

		[PublicAPI]
		public void EV()
		{
			if (head == tail)
			{
				throw new InvalidOperationException("The list is empty");
			}

			// Clearing the slot stops the buffer from holding a reference to the removed item.
			items[head & mask] = default;
			head++;
		}

		public void RV()
		{
			if (head == tail)
			{
				throw new InvalidOperationException("The list is empty");
			}

			items[(tail - 1) & mask] = default;
			tail--;
		}

		[PublicAPI]
		public void HV(int count)
		{
			var size = tail - head;
			if (size < count)
			{
				throw new InvalidOperationException($"No enough elements to remove. Current size {size}, wanted to remove {count}");
			}

			// Only head moves; the skipped slots keep their values until they are overwritten.
			head += count;
		}

		public void QV(T item)
		{
			// When full, overwrite mode frees the oldest slot first, so the buffer keeps the
			// newest Capacity items.
			if (tail - head == Capacity)
			{
				if (overwrite)
				{
					EV();
				}
				else
				{
					throw new InvalidOperationException($"The list is full. Capacity: {Capacity}");
				}
			}

			var index = tail & mask;
			items[index] = item;
			tail++;
		}

		public T this[int i]
		{
			get
			{
				// i counts from the oldest item; with head at 6, i = 2 reads counter 8.
				var index = head + i;
				if (index > tail || i < 0)
				{
					throw new ArgumentOutOfRangeException("Index " + i);
				}

				return items[index & mask];
			}
			set
			{
				var index = head + i;
				if (index > tail || i < 0)
				{
					throw new ArgumentOutOfRangeException("Index " + i);
				}

				items[index & mask] = value;
			}
		}

		[PublicAPI]
		public T SV()
		{
			if (tail - head <= 0)
			{
				throw new InvalidOperationException("The list is empty");
			}

			// Subtraction binds tighter than &, so this reads slot (tail - 1) & mask, the newest
			// item.
			return items[tail - 1 & mask];
		}

		[PublicAPI]
		public T LV()
		{
			if (tail - head <= 0)
			{
				throw new InvalidOperationException("The list is empty");
			}

			return items[head & mask];
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new Enumerator(this);
		}

		public override string ToString()
		{
			var sb = new System.Text.StringBuilder("CyclicList(");
			sb.Append(head);
			sb.Append("..");
			sb.Append(tail - 1);
			sb.Append(")[");
			var fs = true;
			// The loop walks counters, so the printed bounds are counters, not slot numbers.
			for (var i = head; i < tail; ++i)
			{
				var index = i & mask;
				if (fs)
				{
					fs = false;
				}
				else
				{
					sb.Append(", ");
				}

				sb.Append(items[index]);
			}

			sb.Append("]");
			return sb.ToString();
		}

		[PublicAPI]
		[NotNull]
		internal void DV(T[] destination, int start, int count)
		{
			var size = tail - head;
			if (size < count)
			{
				throw new InvalidOperationException($"No enough elements. Current size {size}, wanted {count}");
			}

			if (destination.Length < count)
			{
				throw new InvalidOperationException($"Destination doesn't have enough room. Dest size {destination.Length}, wanted {count}");
			}

			// start counts from the oldest item, and copying always begins at destination[0].
			var index1 = head + start;
			var index2 = head + start + count;
			for (int i1 = index1, i2 = 0; i1 < index2; ++i1, ++i2)
			{
				destination[i2] = items[i1 & mask];
			}
		}

		// Does not delete the elements, just resets the indexes.
		public void XV()
		{
			head = 0;
			tail = 0;
		}

		private sealed class Enumerator : IEnumerator<T>
		{
			public T Current { get; private set; }

			object IEnumerator.Current => Current;

			private TVN<T> list;
			private int index = -1;

			internal Enumerator(TVN<T> source)
			{
				list = source;
				Current = default;
			}

			public void Dispose()
			{
				list = null;
			}

			public bool MoveNext()
			{
				// The enumerator reads through the indexer and reports success while index is
				// below the current count.
				++index;
				Current = list[index];
				return index < list.YV;
			}

			public void Reset()
			{
				index = -1;
				Current = default;
			}
		}
	}
}
