using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;

namespace A
{

/// <summary>
/// Records a store transaction with the product and time it applies to.
/// </summary>
public sealed class IRI
{
	[Json] public string TransactionId;
	[Json] public string ProductId;
	[Json] public long Time;

	public IRI()
	{
	}
}

/// <summary>
/// Progress event reporting a shop package and the rewards it granted.
/// </summary>
public sealed class JRI : GNF
{
	public string DA;
	public List<XCI> AA;

	public JRI(string offerId, List<XCI> reward) : base()
	{
		DA = offerId;
		AA = reward;
	}

	public override GameProgressEventType VA => GameProgressEventType.ShopPackageReceived;
}

}
