/*
 * Unique effect kinds; None is zero, which is the default value.
 */
namespace GameLogic.Battle
{
	public enum UniqueEffectType
	{
		None,
		ResetAttackTurns,
		ReshuffleBoard
	}
}
