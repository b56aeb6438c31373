/*
 * Compares SoundType keys directly and hashes them by their integer value for the sound lookup
 * maps.
 */
using System.Collections.Generic;

namespace A
{
	public sealed class SoundTypeEqualityComparer : IEqualityComparer<SoundType>
	{
		public bool Equals(SoundType x, SoundType y)
		{
			return x == y;
		}

		public int GetHashCode(SoundType type)
		{
			// Enums are already integers.
			return (int)type;
		}
	}
}
