using System.Collections.Generic;
using GameLogicSupport.Json;

namespace GameLogic.Shop
{

/// <summary>
/// Records a store transaction with the product and time it applies to.
/// </summary>
public sealed class ShopPendingOperation
{
	[Json] public string TransactionId;
	[Json] public string ProductId;
	[Json] public long Time;

	public ShopPendingOperation()
	{
	}
}

/// <summary>
/// Progress event reporting a shop package and the rewards it granted.
/// </summary>
public sealed class ShopPendingEvent : GameProgressEvent
{
	public string OfferId;
	public List<Product> Reward;

	public ShopPendingEvent(string offerId, List<Product> reward) : base()
	{
		OfferId = offerId;
		Reward = reward;
	}

	public override GameProgressEventType EventType => GameProgressEventType.ShopPackageReceived;
}

}
