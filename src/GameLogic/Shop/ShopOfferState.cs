using System;
using System.Collections.Generic;
using GameLogicSupport.Json;
using Util;

namespace GameLogic.Shop
{

/// <summary>
/// Picks one offer per fixed cycle from the shuffled list, counting cycles from a configured
/// reference date.
/// </summary>
public sealed class ShopOfferState
{
	[Json] private int _index;
	[Json] public YetAnotherTimer Timer;
	[Json(Optional = true)] public bool CurrentOfferPurchased;



	private Game Game;
	private RecurringOffersConfig Config;
	private List<OfferConfig> Offers;

	public bool IsActive => !Timer.Finished && !CurrentOfferPurchased;
	public string ActiveOfferId => Timer.Finished || CurrentOfferPurchased ? string.Empty : Offers[Math.Min(_index, Offers.Count - 1)].Id;



	public void Init(Game baseGame, List<OfferConfig> shuffledOffers, bool isNew)
	{
		if(isNew)
		{
			Timer = new YetAnotherTimer();
		}

		Game = baseGame;
		Config = Game.Config.Shop.RecurringOffers;
		Offers = shuffledOffers;
		Timer.ApplyGameReference(Game);
	}

	public void Update()
	{
		// Nothing rotates before login finishes or while the current offer is still running.
		if(!Game.LoginState.LoginFinished || !Timer.Finished)
		{
			return;
		}
		
		var sinceReferenceDate = Game.Time - Config.ReferenceDate;
		// For example, with Timeout 100, 250 ticks after the reference date gives cycle 2 and
		// position 50 in it.
		var completedCycles = sinceReferenceDate / Config.Timeout;
		var positionInCurrentCycle = sinceReferenceDate % Config.Timeout;
		
		_index = (int)(completedCycles % Offers.Count);
		
		// The timer counts from the start of the cycle, so it may already be finished if the
		// position is past Duration.
		Timer.Set(Config.Duration, startTimeOffset: -positionInCurrentCycle);
		CurrentOfferPurchased = false;
		
		// Past Duration the cycle is in its gap, and no offer is announced.
		if(positionInCurrentCycle >= Config.Duration)
		{
			return;
		}
		
		Game.TriggerPendingOp(new ShopOfferPendingOperation(ActiveOfferId, Config.Duration - positionInCurrentCycle));
	}
}

}
