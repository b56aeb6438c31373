using System;
using System.Collections.Generic;
using GameLogicSupport.Json;
using Util;

namespace GameLogic.Shop
{

/// <summary>
/// Lifetime battle, boss and collection statistics, updated from finished operations and progress
/// events.
/// </summary>
public sealed class ShopPlayerState : IProgressEventProducer
{
	// Battles
	[Json]
	public int PvpWins { get; private set; }

	[Json]
	public int PvpLosses { get; private set; }

	[Json]
	public int CurrentPvpWinStreak { get; private set; }

	[Json]
	public int LongestPvpWinStreak { get; private set; }

	[Json]
	public int HighestTrophies { get; private set; }

	[Json]
	public int HighestCombo { get; private set; }


	// Titan Battles
	[Json]
	public int TitansDefeated { get; private set; }

	[Json]
	public int FinalStrikesAgainstTitan { get; private set; }

	[Json]
	public int HighestTitanBattleDamage { get; private set; }

	[Json(Optional = true)]
	public StrongestTitanBattle StrongestTitanDefeated { get; private set; }

	/// <summary>
	/// Only created for a new state; a loaded state takes the saved set.
	/// </summary>
	[Json]
	public HashSet<string> UniqueHeroesCollected { get; private set; }

	public void Init(Game game, bool isNewState)
	{
		if(isNewState)
		{
			UniqueHeroesCollected = new HashSet<string>();
		}
	}

	public void HandleGameProgressEvents(BaseOperation operation, List<GameProgressEvent> gameProgressEvents)
	{
		switch(operation.OperationType)
		{
			case OperationType.FinishBattle:
				var battleResultOperation = (FinishBattleOperation)operation;

				// Combo is tracked for every battle type, not only PvP.
				HighestCombo = Math.Max(battleResultOperation.Content.MaxCombo, HighestCombo);
				switch(battleResultOperation.Content.BattleType)
				{
					case Battle.BattleType.PvP:

						if(battleResultOperation.Content.PlayerWon)
						{
							PvpWins++;
							CurrentPvpWinStreak++;
							LongestPvpWinStreak = Math.Max(CurrentPvpWinStreak, LongestPvpWinStreak);
						}
						else
						{
							PvpLosses++;
							// Any PvP loss resets the streak, while LongestPvpWinStreak keeps its
							// best value.
							CurrentPvpWinStreak = 0;
						}

						break;
					case Battle.BattleType.Titan:

						// Titan battles are expected to carry this content type; any other type
						// throws on the cast.
						var titanBattleResultOperationContent = (TitanBattleResultOperationContent)battleResultOperation.Content;
						HighestTitanBattleDamage = Math.Max(titanBattleResultOperationContent.DamageDealt, HighestTitanBattleDamage);
						if(titanBattleResultOperationContent.PlayerScoredFinalStrike)
						{
							FinalStrikesAgainstTitan++;
						}

						break;
				}

				break;
			case OperationType.ApplyPendingOperations:
				var applyPendingOperationsOperation = (ApplyPendingOperationsOperation)operation;
				foreach(var pendingOperation in applyPendingOperationsOperation.PendingOperations)
				{
					HandlePendingOperation(pendingOperation);
				}

				break;
		}

		// Progress events are handled after the operation itself, whatever its type.
		foreach(var gameProgressEvent in gameProgressEvents)
		{
			HandleGameProgressEvent(gameProgressEvent);
		}
	}

	/// <summary>
	/// Only a defeated titan counts; one that escaped is ignored.
	/// </summary>
	private void HandlePendingOperation(PendingOperation pendingOperation)
	{
		switch(pendingOperation.OperationType)
		{
			case PendingOperationType.TitanResult:
				var titanResultOperation = (TitanResultOperation)pendingOperation;
				if(!titanResultOperation.TitanEscaped)
				{
					TitansDefeated++;
					// The strongest titan is the one with the highest MaxHealth; a tie keeps the
					// earlier record.
					if(StrongestTitanDefeated == null || titanResultOperation.MaxHealth > StrongestTitanDefeated.MaxHealth)
					{
						StrongestTitanDefeated = new StrongestTitanBattle()
						{
							EnemyId = titanResultOperation.EnemyConfigId,
							Stars = titanResultOperation.Stars,
							MaxHealth = titanResultOperation.MaxHealth
						};
					}
				}

				break;
		}
	}

	private void HandleGameProgressEvent(GameProgressEvent gameProgressEvent)
	{
		switch(gameProgressEvent.EventType)
		{
			case GameProgressEventType.HeroAdded:
				var addHeroEvent = (AddHeroEvent)gameProgressEvent;
				// The set ignores duplicates, so a hero id counts once however often it is added.
				UniqueHeroesCollected.Add(addHeroEvent.Hero.Id);
				break;
		}
	}

	public void UpdateHighestTrophies(int trophies)
	{
		HighestTrophies = Math.Max(trophies, HighestTrophies);
	}
}

public sealed class StrongestTitanBattle
{
	[Json] public string EnemyId;
	[Json] public int Stars;
	[Json] public int MaxHealth;
}

}
