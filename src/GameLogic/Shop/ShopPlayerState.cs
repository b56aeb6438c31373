/*
 * Keeps lifetime player statistics by folding each processed operation, and the progress events it
 * produced, into counters and maxima. Init must run first, with isNewState true for a fresh state,
 * so that the hero set exists. Update then handles finished PvP and Titan battles and applied
 * titan results, and afterwards records heroes from HeroAdded events. Trophies arrive separately
 * through UpdateHighestTrophies. Every value only grows, except CurrentPvpWinStreak, which a PvP
 * loss resets.
 */
using System;
using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;
using GameLogic.Battle;

namespace A
{

public sealed class StatisticsState : ERI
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

	[Json]
	public HashSet<string> UniqueHeroesCollected { get; private set; }

	public void Init(HNF game, bool isNewState)
	{
		if(isNewState)
		{
			UniqueHeroesCollected = new HashSet<string>();
		}
	}

	public void Update(OperationBase operation, List<GNF> gameProgressEvents)
	{
		switch(operation.OperationType)
		{
			case OperationType.FinishBattle:
				var battleResultOperation = (VVF)operation;

				// The combo maximum is taken for every finished battle, whatever its type.
				HighestCombo = Math.Max(battleResultOperation.AA.CA, HighestCombo);
				switch(battleResultOperation.AA.BA)
				{
					case BattleType.PvP:

						// When AA.Z is true the battle counts as a win and extends the streak,
						// otherwise it counts as a loss and the streak returns to zero.
						if(battleResultOperation.AA.Z)
						{
							PvpWins++;
							CurrentPvpWinStreak++;
							LongestPvpWinStreak = Math.Max(CurrentPvpWinStreak, LongestPvpWinStreak);
						}
						else
						{
							PvpLosses++;
							CurrentPvpWinStreak = 0;
						}

						break;
					case BattleType.Titan:

						// Titan battle content is cast to KVF, so any other content type throws
						// InvalidCastException here.
						var titanBattleResultOperationContent = (KVF)battleResultOperation.AA;
						HighestTitanBattleDamage = Math.Max(titanBattleResultOperationContent.PA, HighestTitanBattleDamage);
						if(titanBattleResultOperationContent.Z)
						{
							FinalStrikesAgainstTitan++;
						}

						break;
				}

				break;
			case OperationType.ApplyPendingOperations:
				var applyPendingOperationsOperation = (ApplyPendingOperationsOperation)operation;
				foreach(var pendingOperation in applyPendingOperationsOperation.Operations)
				{
					HandlePendingOperation(pendingOperation);
				}

				break;
		}

		foreach(var gameProgressEvent in gameProgressEvents)
		{
			HandleGameProgressEvent(gameProgressEvent);
		}
	}

	private void HandlePendingOperation(PendingOperation pendingOperation)
	{
		switch(pendingOperation.OperationType)
		{
			case PendingOperationType.TitanResult:
				var titanResultOperation = (TitanResultOperation)pendingOperation;
				// KA stays true while health remains, so damage equal to MaxHealth counts as a
				// defeat. For example, 1000 damage against 1000 MaxHealth counts.
				if(!titanResultOperation.KA)
				{
					TitansDefeated++;
					// Strength is compared by MaxHealth alone, and a tie keeps the earlier record.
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

	private void HandleGameProgressEvent(GNF gameProgressEvent)
	{
		switch(gameProgressEvent.VA)
		{
			case GameProgressEventType.HeroAdded:
				var addHeroEvent = (GMF)gameProgressEvent;
				// Because the set ignores duplicates, a hero id added again leaves the count
				// unchanged.
				UniqueHeroesCollected.Add(addHeroEvent.HA.Id);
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
