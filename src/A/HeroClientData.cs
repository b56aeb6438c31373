/*
 * Holds per-hero display data as a ScriptableObject, with a fallback for a missing full size
 * sprite.
 */
using UnityEngine;

namespace A
{
	public sealed class HeroClientData : ScriptableObject
	{
		public string I;
		#region Fields
		public Sprite Z;

		public Vector3 KA;

		public float AA;

		public bool FA;

		public Sprite IA;

		public Color JA;

		public Color EA;
		#endregion

		#region Public--Methods
		public Sprite GetFullSizeSprite()
		{
			if (this.Z == null)
			{
				// A missing sprite is logged only when JLA.CDF is set, then replaced by the
				// HHA.AA() sprite.
				if (JLA.CDF)
				{
					JLA.YDF("Missing full size asset for " + this.I);
				}

				return HHA.AA();
			}

			return this.Z;
		}
		#endregion

		#region Constructors
		public HeroClientData(string id)
		{
			this.I = id;
		}
		#endregion
	}
}
