/*
 * Element colours, followed by None and All after the five colours.
 */
namespace GameLogic.Battle
{
	public enum ElementType
	{
		Red,
		Green,
		Blue,
		Yellow,
		Purple,
		None,
		All
	}
}
