/*
 * Pairs a hash dictionary for lookups with a key list that holds insertion order. Every write
 * updates both in step, so Count, Keys, Values, GetAt and enumeration follow the order in which
 * keys were first added. Overwriting a key keeps its position, and a removal shifts every later
 * position down by one.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Support
{
	/// <summary>
	/// A dictionary that keeps its entries in the order they were added, so entries can also be
	/// read by position.
	/// </summary>
	public class IndexedDictionary<TKey, TValue> : IDictionary<TKey, TValue>, IReadOnlyDictionary<TKey, TValue>
	{
		private readonly Dictionary<TKey, TValue> dictionary;
		/// <summary>
		/// Holds each key once, in order of first addition, and must always match the dictionary's
		/// key set.
		/// </summary>
		private readonly List<TKey> keys;

		public IndexedDictionary()
		{
			dictionary = new Dictionary<TKey, TValue>();
			keys = new List<TKey>();
		}

		public IndexedDictionary(int capacity)
		{
			dictionary = new Dictionary<TKey, TValue>(capacity);
			keys = new List<TKey>(capacity);
		}

		public TValue this[TKey key]
		{
			get { return dictionary[key]; }
			// A new key goes to the end, while an existing key keeps its place. For example,
			// setting a, then b, then a again leaves the order a, b.
			set
			{
				if (!dictionary.ContainsKey(key))
				{
					keys.Add(key);
				}
				dictionary[key] = value;
			}
		}

		public int Count
		{
			get { return keys.Count; }
		}

		public bool IsReadOnly
		{
			get { return false; }
		}

		public ICollection<TKey> Keys
		{
			// A read-only wrapper over the live list, so it also shows changes made after the
			// call.
			get { return keys.AsReadOnly(); }
		}

		public ICollection<TValue> Values
		{
			get
			{
				// Builds a new list in key order on every call, so the result is a snapshot that
				// later changes do not update.
				var values = new List<TValue>(keys.Count);
				foreach (var key in keys)
				{
					values.Add(dictionary[key]);
				}
				return values;
			}
		}

		IEnumerable<TKey> IReadOnlyDictionary<TKey, TValue>.Keys
		{
			get { return Keys; }
		}

		IEnumerable<TValue> IReadOnlyDictionary<TKey, TValue>.Values
		{
			get { return Values; }
		}

		public KeyValuePair<TKey, TValue> GetAt(int index)
		{
			var key = keys[index];
			return new KeyValuePair<TKey, TValue>(key, dictionary[key]);
		}

		/// <summary>
		/// Position of the key in the order of adding; -1 when absent.
		/// </summary>
		public int GetIndex(TKey key)
		{
			// A linear scan of the key list.
			return keys.IndexOf(key);
		}

		public void Add(TKey key, TValue value)
		{
			// The dictionary is written first, so a duplicate key throws before the key list is
			// touched.
			dictionary.Add(key, value);
			keys.Add(key);
		}

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			Add(item.Key, item.Value);
		}

		public bool Remove(TKey key)
		{
			if (!dictionary.Remove(key))
			{
				return false;
			}
			// Removing from the list is a linear scan, and it shifts later keys down one position.
			keys.Remove(key);
			return true;
		}

		public bool Remove(KeyValuePair<TKey, TValue> item)
		{
			// Removes the entry only when both its key and its value match.
			return Contains(item) && Remove(item.Key);
		}

		public void Clear()
		{
			dictionary.Clear();
			keys.Clear();
		}

		public bool ContainsKey(TKey key)
		{
			return dictionary.ContainsKey(key);
		}

		public bool Contains(KeyValuePair<TKey, TValue> item)
		{
			TValue value;
			return dictionary.TryGetValue(item.Key, out value) && EqualityComparer<TValue>.Default.Equals(value, item.Value);
		}

		public bool TryGetValue(TKey key, out TValue value)
		{
			return dictionary.TryGetValue(key, out value);
		}

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			// Copies in insertion order. An array that is too short throws partway through, after
			// the earlier entries were already written.
			for (var i = 0; i < keys.Count; i++)
			{
				array[arrayIndex + i] = GetAt(i);
			}
		}

		/// <summary>
		/// Returns the struct type, so a foreach over this class needs no boxing.
		/// </summary>
		public Enumerator GetEnumerator()
		{
			return new Enumerator(this);
		}

		IEnumerator<KeyValuePair<TKey, TValue>> IEnumerable<KeyValuePair<TKey, TValue>>.GetEnumerator()
		{
			return GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		/// <summary>
		/// Walks the entries in order; it also serves as a dictionary enumerator for the JSON writer.
		/// </summary>
		public struct Enumerator : IEnumerator<KeyValuePair<TKey, TValue>>, IDictionaryEnumerator
		{
			private readonly IndexedDictionary<TKey, TValue> owner;
			private int index;

			internal Enumerator(IndexedDictionary<TKey, TValue> owner)
			{
				this.owner = owner;
				// Starts before the first entry, so MoveNext must run before Current is read.
				index = -1;
			}

			public KeyValuePair<TKey, TValue> Current
			{
				// Reads from the owner live, so changes made during a walk are not detected.
				get { return owner.GetAt(index); }
			}

			object IEnumerator.Current
			{
				get { return Current; }
			}

			public object Key
			{
				get { return Current.Key; }
			}

			public object Value
			{
				get { return Current.Value; }
			}

			public DictionaryEntry Entry
			{
				get { return new DictionaryEntry(Current.Key, Current.Value); }
			}

			public bool MoveNext()
			{
				index++;
				// Past the end the index keeps growing, and MoveNext keeps returning false.
				return index < owner.keys.Count;
			}

			public void Reset()
			{
				index = -1;
			}

			public void Dispose()
			{
			}
		}
	}
}
