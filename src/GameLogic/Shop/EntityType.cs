namespace GameLogic.Shop
{
	/// <summary>
	/// Kind of thing a reward, offer or chest entry gives.
	/// </summary>
	public enum EntityType
	{
		Gem,
		Food,
		Iron,
		Recruits,
		Xp,
		Item,
		Hero,
		Troop
	}
}
