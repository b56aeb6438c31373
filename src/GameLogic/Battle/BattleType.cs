/*
 * Kinds of battle, numbered in declaration order from PvE at zero.
 */
namespace GameLogic.Battle
{
	public enum BattleType
	{
		PvE,
		PvP,
		Titan,
		Quest,
		OnBoardingTutorial
	}
}
