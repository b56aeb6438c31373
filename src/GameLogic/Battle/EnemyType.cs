/*
 * Enemy kinds, Common through Titan, numbered from zero in order.
 */
namespace GameLogic.Battle
{
	public enum EnemyType
	{
		Common,
		Normal,
		Elite,
		BigBoss,
		Titan
	}
}
