/*
 * Buff categories; None is zero and Unspecified comes next at one.
 */
namespace GameLogic.Characters.StatusEffects
{
	public enum BuffType
	{
		None,
		Unspecified,
		Buff,
		Debuff,
		MajorDebuff
	}
}
