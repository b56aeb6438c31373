/*
 * Three mana speeds, with Slow at zero as the default value.
 */
namespace GameLogic.Characters
{
	public enum ManaSpeedType
	{
		Slow,
		Average,
		Fast
	}
}
