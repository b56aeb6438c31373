using System;
using System.Collections.Generic;
using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using Support;

namespace GameLogic.Buildings
{
	/// <summary>
	/// A base building whose level, slot, active flag and single upgrade/convert timer are saved;
	/// subclasses add behaviour through the virtual hooks.
	/// </summary>
	public class BuildingState : IBuildingState
	{
		public static int STRONGHOLD_CONVERT_SECONDS;
		public static int BARRACK_CONVERT_SECONDS;

		private static int UPGRADE_INSTANT_SKIP_COST;
		[UsedImplicitly]
		static private Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
		{
			{BuildingType.Basic, typeof(BuildingState)},
			{BuildingType.Barracks, typeof(BarracksState)},
			{BuildingType.Forge, typeof(ForgeState)},
			{BuildingType.TrainingCamp, typeof(TrainingCampState)},
			{BuildingType.Watchtower, typeof(WatchtowerState)}
		};

		protected IBaseState Base;
		[Json] private long _lastCollectionTime;
		[Json] private BuildingActionType _buildingAction;
		[Json] private BuildingTimer _buildingTimer;

		[Json(TypeTag = true)] public virtual BuildingType TypeOfBuilding { get { return BuildingType.Basic; } }
		[Json] public string ConfigId { get; private set; }
		[Json] public int Level { get; private set; }
		[Json] public string Slot { get; private set; }
		[Json] public bool Active { get; private set; }
		public BuildingConfiguration Config { get; private set; }
		public IBuildingTimer Timer { get { return _buildingTimer; } }

		public bool IsUpgrading { get { return _buildingTimer.Active && _buildingAction == BuildingActionType.Upgrading; } }
		public bool IsConverting { get { return _buildingTimer.Active && _buildingAction == BuildingActionType.Converting; } }
		public bool IsConvertingOrUpgrading { get { return IsUpgrading || IsConverting; } }
		public virtual bool IsBusy { get { return IsConvertingOrUpgrading; } }

		//used for deserialization
		public BuildingState()
		{
			
		}

		/// <summary>
		/// Advanced configs start at level 1; basic ones start at 0 and reach level 1 when their
		/// first upgrade finishes.
		/// </summary>
		public BuildingState(BuildingConfiguration config, string slot)
		{
			ConfigId = config.Id;
			Slot = slot;
			Level = config.IsAdvanced ? 1 : 0;
			Active = true;
		}

		public void ClientChangeSlot(string slot)
		{
			Slot = slot;
		}

		/// <summary>
		/// Must run after load and before any other call, since Base, Config and the timer are not
		/// saved fields.
		/// </summary>
		public void Initialize(IBaseState baseState, BuildingConfiguration config)
		{
			Base = baseState;
			Config = config;
			if (_buildingTimer == null)
			{
				_buildingTimer = new BuildingTimer();
			}
			_buildingTimer.Initialize(Base);
			InitializeAfterDeserialization();
		}

		protected virtual void InitializeAfterDeserialization()
		{
		}

		/// <summary>
		/// Returns true only when the building is active and no timer is still running; a finished
		/// timer is applied first and still returns false for this call.
		/// </summary>
		public virtual bool Refresh()
		{
			if (!Active)
			{
				return false;
			}
			if (RefreshConvertTimer())
			{
				return false;
			}
			if (RefreshUpgradeTimer())
			{
				return false;
			}
			return true;
		}

		private bool RefreshUpgradeTimer()
		{
			if (!IsUpgrading)
			{
				return false;
			}
			if (!_buildingTimer.Finished)
			{
				return true;
			}
			// Capped at MaxLevel so a stale timer cannot push the level past the config.
			Level = Math.Min(Level + 1, Config.MaxLevel);
			// Production restarts from the moment the timer ended, not from the refresh time, so
			// time spent offline after completion still counts.
			_lastCollectionTime = _buildingTimer.FinishTime;
			// Level 1 here means the building was just constructed from level 0.
			if (Level == 1)
			{
				OnConstructionFinished(_lastCollectionTime);
			}
			_buildingTimer.Finish();
			_buildingAction = BuildingActionType.None;
			Base.RegisterGameProgressEvent(new BuildingUpgradeFinishedEvent(Slot, Level));
			Base.MissionsState.AddMissionProgress(new OpenSlotMission());
			return false;
		}

		protected virtual void OnConstructionFinished(long finishTime)
		{
		}

		private bool RefreshConvertTimer()
		{
			if (!IsConverting)
			{
				return false;
			}
			if (!_buildingTimer.Finished)
			{
				return true;
			}
			_lastCollectionTime = _buildingTimer.FinishTime;
			_buildingTimer.Finish();
			_buildingAction = BuildingActionType.None;
			Base.RegisterGameProgressEvent(new BuildingConvertFinishedEvent(Slot));
			return false;
		}

		public virtual OperationResult CanStartUpgrading()
		{
			if (!Active)
			{
				return OperationResult.BuildingInactive;
			}
			if (IsConverting)
			{
				return OperationResult.AlreadyConverting;
			}
			if (IsUpgrading)
			{
				return OperationResult.AlreadyUpgrading;
			}
			if (Level >= Config.MaxLevel)
			{
				return OperationResult.AlreadyAtMaxLevel;
			}
			if (Config.SlotType != SlotType.Habitation)
			{
				if (Base.StrongholdState.Building.Level < AdvancedBuildingsLevelRequired())
				{
					return OperationResult.NeedsStrongholdUpgrade;
				}
			}
			// Cost is read from the current level's config, so upgrading from level N pays level
			// N's cost.
			var upgradeResult = Config.GetLevelConfig(Level).CanAfford(Base);
			if (upgradeResult != OperationResult.Ok)
			{
				return upgradeResult;
			}
			// The MultipleConstructions modifier lifts the construction limit for upgrades only;
			// conversions still check it.
			if (Base.StrongholdState.ConstructionCount >= Base.StrongholdState.MaxConstructionCount && !Base.GameModifiers.IsModifierActive(GameLogicModifier.MultipleConstructions))
			{
				return OperationResult.OtherConstructionOngoing;
			}
			return OperationResult.Ok;
		}

		/// <summary>
		/// Stronghold level needed for the next upgrade; -1 for the stronghold itself, so any level
		/// passes.
		/// </summary>
		public int AdvancedBuildingsLevelRequired()
		{
			if (ConfigId == "stronghold")
			{
				return -1;
			}

			if (Config.IsAdvanced)
			{
				IBuildingState stronghold = Base.StrongholdState.Building;
				int convertToAdvancedStrongholdLevelRequired = Base.Config.Base.ConvertToAdvancedStrongholdLevelRequired;
				// When the stronghold has enough levels left above the advanced threshold, each
				// building level needs one more stronghold level; otherwise the levels are spread
				// in proportion. Example: threshold 10, stronghold max 20, building max 5, level 2
				// gives 10 + 2 = 12.
				int strongholdLevelBetweenAdvancedCurrentAndMax = (stronghold.Config.MaxLevel - convertToAdvancedStrongholdLevelRequired);
				if (strongholdLevelBetweenAdvancedCurrentAndMax >= Config.MaxLevel - 1)
				{
					return convertToAdvancedStrongholdLevelRequired + Level;
				}
				// Integer division: with stronghold max 15, threshold 10, building max 10 and
				// level 3, this is 10 + 45 / 10 = 14.
				return convertToAdvancedStrongholdLevelRequired + Level * stronghold.Config.MaxLevel / Config.MaxLevel;
			}
			return Level + 1;
		}

		public void StartUpgrading()
		{
			Assert.AreEqual(CanStartUpgrading(), OperationResult.Ok, "BuildingState.cs:190");
			// Collect before paying and starting the timer, since production is zero while
			// upgrading and would otherwise be lost.
			CollectResource(true);
			Config.GetLevelConfig(Level).ApplyCost(Base);
			_buildingTimer.Start(Config.BuildingSeconds(Level).Value, Config.SkipCost(Level).Value, 0L);
			_buildingAction = BuildingActionType.Upgrading;
			Base.RegisterGameProgressEvent(new BuildingUpgradeStartedEvent(Slot));
		}

		public void ForceSkipUpgrade()
		{
			Assert.IsTrue(_buildingTimer.CanSkip, "BuildingState.cs:202");
			_buildingTimer.Fake();
			// Both refreshes run because the shared timer may belong to either an upgrade or a
			// conversion.
			RefreshUpgradeTimer();
			RefreshConvertTimer();
		}

		public virtual OperationResult CanStartConversion(bool toAdvanced)
		{
			if (!Config.CanBeConverted || toAdvanced == Config.IsAdvanced)
			{
				return OperationResult.ConversionNotSupported;
			}
			if (!Base.StrongholdState.IsAdvanced)
			{
				return OperationResult.NeedsStrongholdUpgrade;
			}
			if (!Active)
			{
				return OperationResult.BuildingInactive;
			}
			if (IsConverting)
			{
				return OperationResult.AlreadyConverting;
			}
			if (IsUpgrading)
			{
				return OperationResult.AlreadyUpgrading;
			}
			if (Base.StrongholdState.ConstructionCount >= Base.StrongholdState.MaxConstructionCount)
			{
				return OperationResult.OtherConstructionOngoing;
			}
			return OperationResult.Ok;
		}

		public void ClientDeactivate()
		{
			Active = false;
		}

		public void ClientActivate(bool advanced)
		{
			Active = true;
			// Becoming advanced uses the level-0 build time and skip cost of the new config; going
			// back uses the base-wide convert values.
			if (advanced)
			{
				_buildingTimer.Start(Config.BuildingSeconds(0).Value, Config.SkipCost(0).Value, 0L);
			}
			else
			{
				_buildingTimer.Start(Base.Config.Base.ConvertBuildingSeconds, Base.Config.Base.ConvertBuildingSkipCost, 0L);
			}
			_buildingAction = BuildingActionType.Converting;
			Base.RegisterGameProgressEvent(new BuildingConvertStartedEvent(Slot));
		}

		public int Capacity(ResourceType type)
		{
			return Config.CapacityByResource(type, Level);
		}

		public int ProductionMaxAmount()
		{
			return Config.ProductionMaxAmount(Level);
		}

		public int ProductionPerHour()
		{
			return Config.ProductionPerHour(Level);
		}

		public int ProductionAmount()
		{
			if (Config.ProductionType == ResourceType.None || IsConvertingOrUpgrading)
			{
				return 0;
			}
			// Hourly rate prorated by elapsed seconds; 1800 s at 600 per hour gives 300.
			int amount = (int)((Base.Time - _lastCollectionTime) * Config.ProductionPerHour(Level) / 3600L);
			// Until the onboarding collect step is done, the amount is fixed regardless of elapsed
			// time, still capped below.
			if (!Base.TutorialsState.OnboardingTutorialState.CollectIronCompleted)
			{
				amount = 2500;
			}
			return Math.Min(amount, Config.ProductionMaxAmount(Level));
		}

		public virtual bool ResourceReadyToCollect()
		{
			if (IsConvertingOrUpgrading)
			{
				return false;
			}
			if (Config.ProductionType == ResourceType.None)
			{
				return false;
			}
			// Ready only when more than a tenth of the production cap has built up.
			return ProductionAmount() > ProductionMaxAmount() / 10;
		}

		public virtual OperationResult CollectResource(bool collectAll)
		{
			// A level-0 building is still under construction and has nothing to collect.
			if (Level == 0)
			{
				return OperationResult.Ok;
			}
			ResourceType resourceType = Config.ProductionType;
			if (resourceType != ResourceType.None)
			{
				int generatedAmount = ProductionAmount();
				int amountToCollect = CollectableResourceAmount();
				Base.AddResource(resourceType, amountToCollect);
				Base.MissionsState.AddMissionProgress(new ResourceCollectionMission(resourceType, amountToCollect, true));
				// Whatever did not fit in storage is kept by moving the collection time back by
				// the seconds it took to produce.
				_lastCollectionTime = Base.Time - GetCollectionTimeOffset(generatedAmount - amountToCollect);
				if (amountToCollect < generatedAmount) //not all was collected due to OutOfStorage
				{
					return OperationResult.OutOfStorage;
				}
			}
			return OperationResult.Ok;
		}

		public int CollectableResourceAmount()
		{
			ResourceType resourceType = Config.ProductionType;
			int currentAmount = Base.ResourceAmount(resourceType);
			int maximumAmount = Base.StrongholdState.StorageCapacity(resourceType);
			int generatedAmount = ProductionAmount();
			// Limited by the free storage space.
			return Math.Min(generatedAmount, maximumAmount - currentAmount);
		}

		private long GetCollectionTimeOffset(int uncollectedResourceAmount)
		{
			// Converts an amount back into production seconds; 300 units at 600 per hour gives
			// 1800.
			return uncollectedResourceAmount * 3600L / Config.ProductionPerHour(Level);
		}

		public void UpgradeToMax()
		{
			Level = Config.MaxLevel;
		}

		public void UpgradeByOneLevel()
		{
			// Any running timer is completed first so the level change below is not overwritten by
			// it.
			if (IsConvertingOrUpgrading)
			{
				ForceSkipUpgrade();
			}
			if (Level == Config.MaxLevel)
			{
				return;
			}
			Level = Level + 1;
		}

		public void DowngradeByOneLevel()
		{
			if (IsConvertingOrUpgrading)
			{
				ForceSkipUpgrade();
			}
			if (Level == 1)
			{
				return;
			}
			Level = Level - 1;
		}

		public void ChangeLevel(int level)
		{
			if (IsConvertingOrUpgrading)
			{
				ForceSkipUpgrade();
			}

			// Values outside 1..MaxLevel are ignored without change.
			if (level > Config.MaxLevel || level < 1)
			{
				return;
			}
			Level = level;
		}
	}
}
