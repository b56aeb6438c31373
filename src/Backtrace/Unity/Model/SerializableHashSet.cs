#nullable enable
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Backtrace.Unity.Model
{
    /// <summary>
    /// Utility which allows to serialize a <see cref="HashSet{TKey}"/>
    /// with Unity's serializer.
    /// </summary>
    /// <typeparam name="TValue">type of values.</typeparam>
    [Serializable]
    public sealed class SerializableHashSet<TValue>:
        ISerializationCallbackReceiver, ISerializableHashSet<TValue>
    {
        [SerializeField]
        private TValue[] serializedValues;
        
        private readonly HashSet<TValue> _hashSet = new HashSet<TValue>();
        
        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        
        public void OnBeforeSerialize()
        {
            // Snapshot of the set taken just before Unity serializes it.
            serializedValues = new TValue[_hashSet.Count];
            _hashSet.CopyTo(serializedValues);
        }

        public void OnAfterDeserialize()
        {
            // The set is cleared before UnionWith, so only the serialized items remain after a
            // reload; a null array throws.
            _hashSet.Clear();
            _hashSet.UnionWith(serializedValues);
            // Dropping the array after the merge leaves the set as the only copy.
            serializedValues = null;
        }

        public IEnumerator<TValue> GetEnumerator()
        {
            return _hashSet.GetEnumerator();
        }

        public void Add(TValue item)
        {
            _hashSet.Add(item);
        }

        public void Clear()
        {
            _hashSet.Clear();
        }

        public bool Contains(TValue item)
        {
            return _hashSet.Contains(item);
        }

        public void CopyTo(TValue[] array, int arrayIndex)
        {
            _hashSet.CopyTo(array, arrayIndex);
        }

        public bool Remove(TValue item)
        {
            return _hashSet.Remove(item);
        }

        public int Count => _hashSet.Count;
        public bool IsReadOnly => false;
    }
}
