using GameLogic.Characters;
using GameLogic.Battle;

namespace A
{
	public static class SVF
	{
		public static bool I(ElementType attacker, ElementType defender)
		{
			switch (attacker)
			{
				case ElementType.Red:
					return defender == ElementType.Blue;
				case ElementType.Green:
					return defender == ElementType.Red;
				case ElementType.Blue:
					return defender == ElementType.Green;
				case ElementType.Yellow:
					return defender == ElementType.Yellow;
				case ElementType.Purple:
					return defender == ElementType.Purple;
				// Every element not listed, such as None or All, relates to nothing.
				default:
					return false;
			}
		}
		
		/// <summary>
		/// For the three colours this is the reverse of I: I(Red, Blue) holds, and so does Z(Blue,
		/// Red).
		/// </summary>
		public static bool Z(ElementType sourceElementType, ElementType targetElementType)
		{
			switch (sourceElementType)
			{
				case ElementType.Red:
					return targetElementType == ElementType.Green;
				case ElementType.Green:
					return targetElementType == ElementType.Blue;
				case ElementType.Blue:
					return targetElementType == ElementType.Red;
				case ElementType.Yellow:
					return targetElementType == ElementType.Purple;
				case ElementType.Purple:
					return targetElementType == ElementType.Yellow;
				default:
					return false;
			}
		}
	}
}
