/*
 * Targeting kinds: none, a single target, or near to the target.
 */
namespace GameLogic.Characters
{
	public enum TargetType
	{
		None,
		Single,
		NearToTarget
	}
}
