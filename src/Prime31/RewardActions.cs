namespace Prime31
{
	/// <summary>
	/// NextLifeCost holds the seconds until the next life.
	/// </summary>
	public sealed class RewardActions
	{
		public float NextLifeCost;
	}
}
