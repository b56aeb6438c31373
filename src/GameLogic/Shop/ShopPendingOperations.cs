/*
 * Holds a serialized shop transaction awaiting handling, with its transaction id, product id and
 * time. Also defines a progress event reported as ShopPackageReceived, which carries an offer id
 * and its reward entities.
 */
using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;

namespace A
{

public sealed class ShopPendingOperation
{
	[Json] public string TransactionId;
	[Json] public string ProductId;
	[Json] public long Time;

	public ShopPendingOperation()
	{
	}
}

public sealed class ShopPendingEvent : GNF
{
	public string DA;
	public List<CatalogueEntity> AA;

	public ShopPendingEvent(string offerId, List<CatalogueEntity> reward) : base()
	{
		DA = offerId;
		AA = reward;
	}

	public override GameProgressEventType VA => GameProgressEventType.ShopPackageReceived;
}

}
