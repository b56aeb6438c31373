using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

#pragma warning disable 1591

namespace A
{
	public sealed class NNN<T> : ISerializationCallbackReceiver, ANN<T>
	{
		[SerializeField, UsedImplicitly] private T[] I;
		private readonly HashSet<T> set = new HashSet<T>();

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}

		public void OnBeforeSerialize()
		{
			I = new T[set.Count];
			set.CopyTo(I);
		}

		public void OnAfterDeserialize()
		{
			// UnionWith adds to whatever the set already holds and drops duplicates found in I.
			set.UnionWith(I);
			I = null;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return set.GetEnumerator();
		}

		// ICollection<T> implementation
		public void Add(T item)
		{
			set.Add(item);
		}

		public void Clear()
		{
			set.Clear();
		}

		public bool Contains(T item) =>
				set.Contains(item);

		public void CopyTo(T[] array, int arrayIndex)
		{
			set.CopyTo(array, arrayIndex);
		}

		public bool Remove(T item) =>
				set.Remove(item);

		public int Count => set.Count;

		public bool IsReadOnly => false;
	}
}
