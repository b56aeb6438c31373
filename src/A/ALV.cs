using UnityEngine;

namespace A
{
	/// <summary>
	/// A screen that the screen manager ELV opens (XA) and closes (ZA). PA is its name, EA the
	/// object shown while it is open, DA its category.
	/// </summary>
	public abstract class ALV : MonoBehaviour
	{
		public ILV Status { get; internal set; }

		public abstract string PA { get; }
		public abstract bool RA { get; }
		public abstract bool QA { get; }
		public abstract bool LA { get; }
		public abstract GameObject EA { get; }
		public abstract YLV DA { get; }

		public abstract void XA();
		public abstract void ZA();
	}
}
