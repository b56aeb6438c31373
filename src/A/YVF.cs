/*
 * Immutable pair of an element (I) and an optional Match4 or Match5 special (Z), defaulting to
 * None.
 */
using GameLogic.Battle;

namespace A
{
	public sealed class YVF
	{
		public readonly ElementType I;
		
		public readonly SpecialType Z;
		
		public YVF(ElementType elementType, SpecialType specialType = SpecialType.None)
		{
			I = elementType;
			Z = specialType;
		}
		
		public enum SpecialType
		{
			None,
			Match4,
			Match5
		}
	}
}
