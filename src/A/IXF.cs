using System;
using UnityEngine;

namespace A {
	/// <summary>
	/// Serializable store of a fixed number of samples. Unity cannot serialize open generic
	/// types, so users derive a concrete subclass for their sample type.
	/// </summary>
	[Serializable]
	public abstract class IXF<T> {
		[SerializeField]
		private T[] values;

		[SerializeField]
		private bool filled;

		protected IXF(int numValues, bool filled) {
			this.values = new T[numValues];
			this.filled = filled;
		}
	}
}
