/*
 * Keeps track of which recurring limited offer is live and whether it has been bought. IA must run
 * first to bind the game, the offer config and the shuffled list, and to attach the timer. After
 * that, JA picks the next offer once the timer has finished. AA and FA report the live state.
 */
using System;
using System.Collections.Generic;
using GameLogicSupport.Json;

namespace A
{

public sealed class ShopOfferState
{
	[Json] private int _index;
	[Json] public GameTimer Timer;
	[Json(Optional = true)] public bool CurrentOfferPurchased;



	private HNF Game;
	private ShopTimerSettings Config;
	private List<LimitedOfferProduct> Offers;

	public bool AA => !Timer.Finished && !CurrentOfferPurchased;
	public string FA => Timer.Finished || CurrentOfferPurchased ? string.Empty : Offers[Math.Min(_index, Offers.Count - 1)].Id;



	public void IA(HNF baseGame, List<LimitedOfferProduct> shuffledOffers, bool isNew)
	{
		if(isNew)
		{
			Timer = new GameTimer();
		}

		Game = baseGame;
		Config = Game.Config.Shop.RecurringOffers;
		Offers = shuffledOffers;
		Timer.OA(Game);
	}

	public void JA()
	{
		// Nothing rotates while the current offer is still running, or when no offer is configured.
		if(!Timer.Finished || Offers.Count == 0)
		{
			return;
		}
		
		var sinceReferenceDate = Game.Time - Config.ReferenceDate;
		var completedCycles = sinceReferenceDate / Config.Timeout;
		var positionInCurrentCycle = sinceReferenceDate % Config.Timeout;
		
		// For example, with 250 elapsed since the reference date, a Timeout of 100 and 3 offers,
		// there are 2 completed cycles, so the index is 2. The timer then restarts with an offset
		// of -50, the time already spent in this cycle.
		_index = (int)(completedCycles % Offers.Count);
		
		Timer.XA(Config.Duration, 0, -positionInCurrentCycle);
		CurrentOfferPurchased = false;
	}
}

}
