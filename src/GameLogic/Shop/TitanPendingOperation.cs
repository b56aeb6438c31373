/*
 * Defines titan battle data. TitanResultOperation is a pending result that, when applied, reports
 * a mission event on a defeat and grants loot for its reward tier. TitanBattle tracks a titan's
 * health and keeps at most three damage entries in descending order. Plain serialized records
 * follow for damage entries, top-player results and several slot-based training camp operations.
 */
using System;
using System.Collections.Generic;
using GameLogicSupport.Json;
using GameLogic;
using JetBrains.Annotations;

namespace A
{

public sealed class TitanResultOperation : PendingOperation
{
	[Json] public string EnemyConfigId;
	[Json] public int Stars;
	[Json] public int MaxHealth;
	[Json] public int DamageReceived;
	// Always is sorted descending
	[Json] public List<PlayerDamageEntry> TopPlayers;
	[Json] public int PlayerDamage;
	[Json] public int Contribution;
	[Json] public int RewardTier;

	/// <summary>
	/// Set by Z from the loot call, so it stays null until Z has run.
	/// </summary>
	public List<CatalogueEntity> I;

	[UsedImplicitly]
	private TitanResultOperation()
	{
	}

	[PUF]
	public TitanResultOperation(string id, string enemyConfigId, int stars, int maxHealth, int damageReceived, List<PlayerDamageEntry> topPlayers, int playerDamage, int contribution, int rewardTier) : base(id)
	{
		EnemyConfigId = enemyConfigId;
		Stars = stars;
		MaxHealth = maxHealth;
		DamageReceived = damageReceived;
		TopPlayers = topPlayers;
		PlayerDamage = playerDamage;
		Contribution = contribution;
		RewardTier = rewardTier;
	}

	public override PendingOperationType OperationType => PendingOperationType.TitanResult;

	/// <summary>
	/// Equal damage and health counts as defeated. For example, MaxHealth 500 with DamageReceived
	/// 500 gives false.
	/// </summary>
	public bool KA => MaxHealth > DamageReceived;

	/// <summary>
	/// The mission event fires only on a defeat, but loot for RewardTier is granted in both cases.
	/// </summary>
	public override void Z(HNF a)
	{
		if(!KA)
		{
			a.MissionsState.WA(new TitanDefeatedMissionEvent(a.Config.Battle.Enemies[EnemyConfigId].Element));
		}

		I = a.LF.GiveTitanLoot(RewardTier);
	}
}

public sealed class TitanBattle
{
	public static int Counter;

	[Json]
	public string Id { get; private set; }

	[Json]
	public string EnemyConfigId { get; private set; }

	[Json]
	public int Level { get; private set; }

	[Json]
	public int Stars { get; private set; }

	[Json]
	public int MapPositionIndex { get; private set; }

	[Json]
	public int MaxHealth { get; private set; }

	[Json]
	public int DamageReceived { get; private set; }

	[Json]
	public long EscapeTime { get; private set; }

	// Always is sorted descending
	[Json]
	public List<PlayerDamageEntry> TopPlayers { get; private set; }

	[Json]
	public int PlayerDamage { get; private set; }

	[Json]
	public bool Processed { get; private set; }

	public TitanBattle()
	{
	}

	public TitanBattle(string id, string enemyConfigId, int level, int stars, int mapPositionIndex, int maxHealth, int damageReceived, long escapeTime, List<PlayerDamageEntry> topPlayers, int playerDamage, bool processed)
	{
		Id = id;
		EnemyConfigId = enemyConfigId;
		Level = level;
		Stars = stars;
		MapPositionIndex = mapPositionIndex;
		MaxHealth = maxHealth;
		DamageReceived = damageReceived;
		EscapeTime = escapeTime;
		TopPlayers = topPlayers;
		PlayerDamage = playerDamage;
		Processed = processed;
	}

	/// <summary>
	/// Remaining health, clamped at zero. For example, MaxHealth 1000 with 1200 damage gives 0
	/// rather than -200.
	/// </summary>
	public int YA => Math.Max(0, MaxHealth - DamageReceived);

	public int PA => YA;

	/// <summary>
	/// Adds the damage to PlayerDamage and places the player in the top three by that total. The
	/// scan goes through at most three positions. It inserts a new entry before the first entry
	/// whose damage is not above the total, updates an existing entry for the player in place, and
	/// removes that entry if a new copy was already inserted above it. For example, with
	/// [(a,300),(b,200),(p,100)] and p dealing 150, p's total of 250 is inserted at position 1. The
	/// old (p,100) is pushed to index 3 and then trimmed.
	/// </summary>
	public void SA(int damage, string playerId)
	{
		DamageReceived += damage;
		PlayerDamage += damage;

		var inserted = false;
		for(var position = 0; position < 3; position++)
		{
			// Reaching the end of a list shorter than three appends the player, unless an insert
			// has already placed them.
			if(position == TopPlayers.Count)
			{
				if(!inserted)
				{
					TopPlayers.Add(new PlayerDamageEntry(playerId, PlayerDamage));
				}

				break;
			}

			var entry = TopPlayers[position];
			if(entry.PlayerId == playerId)
			{
				entry.Damage = PlayerDamage;
				if(inserted)
				{
					TopPlayers.RemoveAt(position);
				}

				break;
			}

			if(!inserted && entry.Damage <= PlayerDamage)
			{
				TopPlayers.Insert(position, new PlayerDamageEntry(playerId, PlayerDamage));
				// Skip the entry that has just been moved down
				position++;
				inserted = true;
			}
		}

		// The trim also drops a stale copy of the player that an insert pushed past third place.
		while(TopPlayers.Count > 3)
		{
			TopPlayers.RemoveAt(3);
		}
	}
}

public sealed class PlayerDamageEntry
{
	[Json] public string PlayerId;
	[Json] public int Damage;

	/// <summary>
	/// The parameterless constructor is kept for deserialization.
	/// </summary>
	[UsedImplicitly]
	public PlayerDamageEntry()
	{
	}

	[PUF]
	public PlayerDamageEntry(string playerId, int damage)
	{
		PlayerId = playerId;
		Damage = damage;
	}
}

public sealed class GetTopPlayersOperationResult
{
	[Json(Optional = true)] public ClientPlayerData PlayerData;
	[Json] public int Damage;

	[UsedImplicitly]
	public GetTopPlayersOperationResult()
	{
	}

	[PUF]
	public GetTopPlayersOperationResult(ClientPlayerData playerData, int damage)
	{
		PlayerData = playerData;
		Damage = damage;
	}
}

/// <summary>
/// Each of these operations carries only the slot it targets, plus a recipe or amount change where
/// needed. Handlers tell them apart by OperationType.
/// </summary>
public sealed class TrainingCampStartResearchOperation : OperationBase
{
	[Json] public string SlotId;
	[Json] public string RecipeId;

	public TrainingCampStartResearchOperation()
	{
	}

	public override OperationType OperationType => OperationType.StartTrainingCampResearch;
}

public sealed class TrainingCampCollectResearchOperation : OperationBase
{
	[Json] public string SlotId;

	public TrainingCampCollectResearchOperation()
	{
	}

	public override OperationType OperationType => OperationType.FinishTrainingCampResearch;
}

public sealed class TrainingCampStartTrainingOperation : OperationBase
{
	[Json] public string SlotId;
	[Json] public string RecipeId;

	public TrainingCampStartTrainingOperation()
	{
	}

	public override OperationType OperationType => OperationType.StartTrainingCampTraining;
}

public sealed class TrainingCampChangeTrainingAmountOperation : OperationBase
{
	[Json] public string SlotId;
	[Json] public GameLogic.TrainingCamp.TrainingAmountChange Change;

	public TrainingCampChangeTrainingAmountOperation()
	{
	}

	public override OperationType OperationType => OperationType.ChangeTrainingCampTrainingAmount;
}

public sealed class TrainingCampSkipTimerOperation : OperationBase
{
	[Json] public string SlotId;

	public TrainingCampSkipTimerOperation()
	{
	}

	public override OperationType OperationType => OperationType.SkipTrainingCampTimer;
}

public sealed class TrainingCampCancelActivityOperation : OperationBase
{
	[Json] public string SlotId;

	public TrainingCampCancelActivityOperation()
	{
	}

	public override OperationType OperationType => OperationType.CancelTrainingCampActivity;
}

}
