/*
 * Kinds of health change; damage over time reports Damage on each trigger.
 */
namespace GameLogic.Characters
{
	public enum HealthEffectType
	{
		None,
		Damage,
		Heal,
		Revival
	}
}
