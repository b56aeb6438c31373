using System;
using UnityEngine;

namespace A
{
	/// <summary>
	/// A hero's portrait and how hero cards place and tint it. A clear colour or a null
	/// background means the element's default.
	/// </summary>
	[Serializable]
	public class VWA
	{
		public string Id;
		public Sprite Z;
		public Vector2 KA;
		public float AA = 1f;
		public Sprite IA;
		public bool FA;
		public Color JA;
		public Color EA;

		public VWA(string id)
		{
			Id = id;
		}

		public Sprite CA()
		{
			return Z == null ? HHA.AA() : Z;
		}
	}
}
