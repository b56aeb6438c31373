/*
 * Lets Unity serialize a dictionary. Before each save, the entries are copied into two parallel
 * arrays, one of keys and one of values. After each load, those arrays are poured back into the
 * inner dictionary and then dropped. Every IDictionary member forwards to that inner dictionary,
 * so the arrays hold data only between a save and the next load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	[System.Serializable]
	[Renamable]
	public class BNN<TKey, TValue> : ISerializationCallbackReceiver, IDictionary<TKey, TValue>
	{
		// Save the dictionary pair in two separate arrays because Unity can't serialize a dictionary object
		[SerializeField] private TKey[] I;
		[SerializeField] private TValue[] Z;

		private readonly Dictionary<TKey, TValue> dictionary;

		public BNN()
		{
			dictionary = new Dictionary<TKey, TValue>();
		}

		public BNN(IEqualityComparer<TKey> comparer)
		{
			dictionary = new Dictionary<TKey, TValue>(comparer);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void OnBeforeSerialize()
		{
			// Save dictionary to serialized arrays
			I = new TKey[dictionary.Count];
			Z = new TValue[dictionary.Count];
			// Dictionary's key and value collections enumerate in the same order, which is what
			// keeps I[i] paired with Z[i].
			dictionary.Keys.CopyTo(I, 0);
			dictionary.Values.CopyTo(Z, 0);
		}

		public void OnAfterDeserialize()
		{
			// Deserialized arrays into the dictionary
			dictionary.Clear();
			for (var i = 0; i < I.Length; i++)
			{
				dictionary[I[i]] = Z[i];
			}

			// Clear arrays (don't need them anymore)
			I = null;
			Z = null;
		}

		/// <summary>
		/// Casting the struct enumerator to the interface boxes it on each call.
		/// </summary>
		public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator() =>
				(IEnumerator<KeyValuePair<TKey, TValue>>) dictionary.GetEnumerator();

		public void Add(KeyValuePair<TKey, TValue> item)
		{
			dictionary.Add(item.Key, item.Value);
		}

		public void Clear()
		{
			dictionary.Clear();
		}

		public bool Contains(KeyValuePair<TKey, TValue> item) =>
				dictionary.ContainsKey(item.Key);

		public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
		{
			((ICollection<KeyValuePair<TKey, TValue>>) dictionary).CopyTo(array, arrayIndex);
		}

		public bool Remove(KeyValuePair<TKey, TValue> item) =>
				dictionary.Remove(item.Key);

		public int Count => dictionary.Count;

		public bool IsReadOnly => false;

		public bool ContainsKey(TKey key) => dictionary.ContainsKey(key);

		public void Add(TKey key, TValue value)
		{
			dictionary.Add(key, value);
		}

		public bool Remove(TKey key) =>
				dictionary.Remove(key);

		public bool TryGetValue(TKey key, out TValue value) =>
				dictionary.TryGetValue(key, out value);

		[PublicAPI]
		public TValue this[TKey key]
		{
			get
			{
				try
				{
					return dictionary[key];
				}
				catch (KeyNotFoundException e)
				{
					// A miss is rethrown with the key in the message, keeping the original
					// exception as InnerException; the setter adds or replaces without throwing.
					throw new KeyNotFoundException("Key missing from dictionary: " + key, e);
				}
			}
			set => dictionary[key] = value;
		}

		public ICollection<TKey> Keys => dictionary.Keys;

		public ICollection<TValue> Values => dictionary.Values;
	}
}
