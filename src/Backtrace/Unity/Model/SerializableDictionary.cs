/*
 * Wraps a Dictionary so Unity's serializer can store it as two parallel arrays, where the key at
 * index i pairs with the value at index i. Before serialization, Unity calls OnBeforeSerialize,
 * which snapshots the dictionary into those arrays. After deserialization, OnAfterDeserialize
 * rebuilds the dictionary from them. Every IDictionary member forwards to the inner dictionary, so
 * the arrays grow stale after edits until UpdateSerializedProperties runs again.
 */
#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Backtrace.Unity.Model
{
    /// <summary>
    /// Utility which allows to serialize a <see cref="Dictionary{TKey,TValue}"/>
    /// with Unity's serializer.
    /// </summary>
    /// <typeparam name="TKey">type of keys.</typeparam>
    /// <typeparam name="TValue">type of values.</typeparam>
    [Serializable]
    [Renamable]
    public class SerializableDictionary<TKey, TValue>
        : ISerializationCallbackReceiver, IDictionary<TKey, TValue>
    {
        /// <summary>
        /// Filled by UpdateSerializedProperties or by Unity's deserializer; null! only silences the
        /// nullable warning until then.
        /// </summary>
        [SerializeField] private TKey[] serializedKeys = null!;
        [SerializeField] private TValue[] serializedValues = null!;
        /// <summary>
        /// Live storage that every read and write goes through; the arrays are just snapshots of
        /// it.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dictionary;

        public SerializableDictionary()
        {
            _dictionary = new Dictionary<TKey, TValue>();
        }

        public SerializableDictionary(IEqualityComparer<TKey> equalityComparer)
        {
            _dictionary = new Dictionary<TKey, TValue>(equalityComparer);
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Gets serialized dictionary keys.
        /// </summary>
        public TKey[] SerializedKeys => serializedKeys;

        /// <summary>
        /// Gets serialized dictionary values.
        /// </summary>
        public TValue[] SerializedValues => serializedValues;

        /// <summary>
        /// Updates serialized properties based on dictionary content.
        /// </summary>
        public void UpdateSerializedProperties()
        {
            // An unchanged Dictionary enumerates Keys and Values in the same order, so the copies
            // line up: {a:1, b:2} gives keys [a, b] and values [1, 2].
            serializedKeys = new TKey[_dictionary.Count];
            serializedValues = new TValue[_dictionary.Count];
            _dictionary.Keys.CopyTo(serializedKeys, 0);
            _dictionary.Values.CopyTo(serializedValues, 0);
        }

        /// <summary>
        /// If you are serializing the dictionary make sure you call this function first.
        /// </summary>
        public void OnBeforeSerialize()
        {
            UpdateSerializedProperties();
        }

        /// <summary>
        /// If you are deserializing the dictionary make sure you call this function first.
        /// </summary>
        public void OnAfterDeserialize()
        {
            _dictionary.Clear();
            // The indexer is used instead of Add, so a repeated key overwrites rather than throws
            // and the later entry wins; a values array shorter than the keys array throws
            // IndexOutOfRangeException.
            for (var i = 0; i < serializedKeys.Length; i++)
            {
                _dictionary[serializedKeys[i]] = serializedValues[i];
            }
        }

        public IEnumerator<KeyValuePair<TKey, TValue>> GetEnumerator()
        {
            return _dictionary.GetEnumerator();
        }

        public void Add(KeyValuePair<TKey, TValue> item)
        {
            _dictionary.Add(item.Key, item.Value);
        }

        public void Clear()
        {
            _dictionary.Clear();
        }

        public bool Contains(KeyValuePair<TKey, TValue> item)
        {
            // Only the key is compared: with {a:1}, Contains((a, 5)) returns true.
            return _dictionary.ContainsKey(item.Key);
        }

        public void CopyTo(KeyValuePair<TKey, TValue>[] array, int arrayIndex)
        {
            var i = arrayIndex;
            foreach (var pair in _dictionary)
            {
                // Copying stops at the end of the array and drops the remaining pairs without
                // throwing: with length 3, arrayIndex 2 and two pairs, only the first pair lands
                // at index 2.
                if (i >= array.Length)
                {
                    break;
                }
                array[i++] = pair;
            }
        }

        public bool Remove(KeyValuePair<TKey, TValue> item)
        {
            // Removes by key alone; the pair's value is ignored.
            return _dictionary.Remove(item.Key);
        }

        public int Count => _dictionary.Count;
        public bool IsReadOnly => false;

        public bool ContainsKey(TKey key)
        {
            return _dictionary.ContainsKey(key);
        }

        public void Add(TKey key, TValue value)
        {
            _dictionary.Add(key, value);
        }

        public bool Remove(TKey key)
        {
            return _dictionary.Remove(key);
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            return _dictionary.TryGetValue(key, out value);
        }

        public TValue this[TKey key]
        {
            get => _dictionary[key];
            set => _dictionary[key] = value;
        }

        public ICollection<TKey> Keys => _dictionary.Keys;

        public ICollection<TValue> Values => _dictionary.Values;
    }
}
