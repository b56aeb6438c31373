/*
 * Troop stats, with None at zero as the default value.
 */
namespace GameLogic.Characters
{
	public enum TroopStat
	{
		None,
		HealthMultiplier,
		AttackMultiplier,
		DefenseMultiplier,
		CriticalIncrement,
		HealingBonus,
		ManaBonus
	}
}
