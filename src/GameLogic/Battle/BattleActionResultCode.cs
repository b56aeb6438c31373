/*
 * Result codes a battle action can give, with Ok as zero.
 */
namespace GameLogic.Battle
{
	public enum BattleActionResultCode
	{
		Ok,
		UselessAction,
		DeadHeroUsed,
		NotEnoughMana,
		NoSpecialPower,
		UnknownItem,
		NotEnoughItems,
		ElementNotSpecial,
		HeroesAlive,
		AllEnemiesDead
	}
}
