/*
 * Cycles a shop slot through a list of timed products, each shown for its own duration with a
 * per-cycle purchase limit. In event mode it instead shows the current event's lottery for that
 * event's lifetime. SA binds the game and product list, sums the durations and, for a new state,
 * starts the first product. WA moves on once the timer has ended, catching up across any elapsed
 * time. TA marks the product seen, and UA spends one purchase.
 */
using System;
using System.Collections.Generic;
using GameLogic.Shop;
using GameLogicSupport.Json;
using GameLogic;

namespace A
{

public sealed class ShopTimedProductsState : MEI
{
	[Json]
	private GameTimer _timer;

	[Json(Optional = true)]
	private EventId _associatedEvent;



	// Reference: Game
	private HNF Game;

	// Reference: List of timed products.
	private List<FeaturedProductEntry> TimedProducts;

	// The total duration of the products contained in TimedProducts
	private long TotalDuration;

	// True if the products belong to an event
	private bool IsEvent;

	// Index of the current product
	[Json]
	public int Index { get; private set; }

	// True if the product has been opened
	[Json]
	public bool NewProductSeen { get; private set; }

	// The number of times this product can be purchased.
	[Json]
	public int CurrentLimit { get; private set; }



	public TNF CA => _timer;
	
	string Id => TimedProducts[Math.Min(Index, TimedProducts.Count - 1)].ProductId;
	
	/// <summary>
	/// While an event is associated, the product is that event's lottery; otherwise it is looked up
	/// by the current product id.
	/// </summary>
	public CatalogueProduct EA => _associatedEvent != EventId.None ? Game.Config.Shop.LotteriesByEvent[_associatedEvent] : Game.Config.Shop.Products[Id];
	
	public int RA => CurrentLimit;
	
	public bool HA => TimedProducts[Index].LimitPerCycle > 0;
	
	/// <summary>
	/// True when the product has a purchase limit and none remain.
	/// </summary>
	public bool GA => HA && RA == 0;



	public void SA(HNF baseGame, List<FeaturedProductEntry> timedProducts, bool isNewState, bool isEvent = false)
	{
		Game = baseGame;
		TimedProducts = timedProducts;
		IsEvent = isEvent;
		TotalDuration = 0;
		foreach(var product in TimedProducts)
		{
			TotalDuration += product.Duration;
		}

		if(_timer == null)
		{
			_timer = new GameTimer();
		}

		_timer.OA(Game);

		if(isNewState)
		{
			Index = 0;
			_timer.XA(TimedProducts[Index].Duration, 0);
			CurrentLimit = TimedProducts[Index].LimitPerCycle;
			NewProductSeen = true;
		}
	}

	public void WA()
	{
		if(IsEvent && Game.TF != null && _associatedEvent != Game.TF.Id)
		{
			// Associated event is out of date
			var oldEvent = Game.TF;
			_timer.PA();
			_associatedEvent = oldEvent.Id;

			_timer = new GameTimer();
			_timer.OA(Game);

			var totalDuration = oldEvent.EndTime - oldEvent.StartTime;
			// For example, with an event from 0 to 100 and the time at 40, the total is 100, the
			// remaining time is 61, and the timer starts with an offset of -39.
			var remainingDuration = oldEvent.EndTime + 1 - Game.Time;
			_timer.XA(totalDuration, 0, startTimeOffset: remainingDuration - totalDuration);

			CurrentLimit = 0;
			NewProductSeen = false;
		}
		else
		{
			if(!_timer.Finished)
			{
				return;
			}
			
			var sinceTimer = Game.Time - _timer.TA;
			var duration = TotalDuration;
			// Catch-up example: with durations [10,20,30] and sinceTimer 75, the offset is 75 % 60
			// = 15. Stepping from index 0 to index 1 gives 15 - 20 = -5. The new timer for product
			// 1 then gets an offset of -15, so 15 of its 20 have already passed.
			var startTimeOffset = sinceTimer % duration;
			while(startTimeOffset >= 0)
			{
				Index = (Index + 1) % TimedProducts.Count;
				startTimeOffset -= TimedProducts[Index].Duration;
			}
			
			_associatedEvent = EventId.None;
			_timer = new GameTimer();
			_timer.OA(Game);
			_timer.XA(TimedProducts[Index].Duration, 0, startTimeOffset: -(startTimeOffset + TimedProducts[Index].Duration));
			
			CurrentLimit = TimedProducts[Index].LimitPerCycle;
			NewProductSeen = false;
		}
	}

	// Sets NewProductSeen to true.
	public void TA()
	{
		NewProductSeen = true;
	}

	public void UA()
	{
		// The limit never drops below zero.
		if(CurrentLimit <= 0)
		{
			return;
		}
		
		CurrentLimit--;
	}
}

}
