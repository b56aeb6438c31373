/*
 * Player numbers: the maximum lives and a NextLifeCost value.
 */
namespace Prime31
{
	public sealed class PlayerData
	{
		public int LifeMax;
		public int NextLifeCost;
	}
}
