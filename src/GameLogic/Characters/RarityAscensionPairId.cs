/*
 * Value key pairing a rarity with an ascension level, used to look up ascension recipes. Equals,
 * == and != compare both fields, and null equals only null.
 */
using System;
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace GameLogic.Characters
{
	[Serializable]
	public class RarityAscensionPairId : IEquatable<RarityAscensionPairId>
	{
		[Json]
		public int Rarity;

		[Json]
		public int AscensionLevel;

		public RarityAscensionPairId()
		{
		}

		public RarityAscensionPairId(int rarity, int ascensionLevel)
		{
			Rarity = rarity;
			AscensionLevel = ascensionLevel;
		}

		public bool Equals(RarityAscensionPairId other)
		{
			return AreEqual(this, other);
		}

		public override bool Equals(object other)
		{
			return AreEqual(this, other as RarityAscensionPairId);
		}

		public override int GetHashCode()
		{
			// Multiplication binds before XOR: (2, 3) hashes to 794 ^ 3 = 793. The fields are
			// mutable, so changing one while the key sits in a dictionary breaks its lookup.
			return Rarity.GetHashCode() * 397 ^ AscensionLevel;
		}

		public static bool AreEqual(RarityAscensionPairId first, RarityAscensionPairId second)
		{
			if (ReferenceEquals(first, second))
			{
				return true;
			}
			if (ReferenceEquals(first, null) || ReferenceEquals(second, null))
			{
				return false;
			}
			return first.Rarity == second.Rarity && first.AscensionLevel == second.AscensionLevel;
		}

		public override string ToString()
		{
			// Formats as rarity/level, e.g. "2/3".
			return Rarity + "/" + AscensionLevel;
		}

		public static bool operator ==(RarityAscensionPairId first, RarityAscensionPairId second)
		{
			return AreEqual(first, second);
		}

		public static bool operator !=(RarityAscensionPairId first, RarityAscensionPairId second)
		{
			return !AreEqual(first, second);
		}
	}
}
