using System;
using UnityEngine;

namespace Com.IxlaVex.Rope {
	/// <summary>
	/// One character: its text key, stars, stats, offer colours and card backgrounds.
	/// </summary>
	[Serializable]
	public sealed class CharacterDescriptor {
		public string LocKey;
		public int NumStars;
		public int AttackStats;
		public int DefenseStats;
		public CharacterPromoColorScheme OfferColorScheme;
		public Sprite Background;
		public Sprite LockedBackground;

		public Sprite GetBackground(bool unlocked) {
			return unlocked ? Background : LockedBackground;
		}
	}
}
