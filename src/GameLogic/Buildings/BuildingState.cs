/*
 * Tracks one base building's level, slot and active flag, plus a single timer that runs either an
 * upgrade or a conversion, with _buildingAction telling which. After load, UA(baseState, config)
 * must attach the base state and config first. BA and KF check whether an action may start, BF and
 * AI start one, and ZA, MF and the level helpers finish it through the two refresh methods, which
 * raise events on the base state. Production accrues from _lastCollectionTime at Config.JA(Level)
 * per 3600 time units, and CF collects it up to the free storage.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using Support;

namespace A
{
	public class BuildingState : HZF
	{
		public static int STRONGHOLD_CONVERT_SECONDS;
		public static int BARRACK_CONVERT_SECONDS;

		private static int UPGRADE_INSTANT_SKIP_COST;
		[UsedImplicitly]
		static private Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
		{
			{BuildingType.Basic, typeof(BuildingState)},
			{BuildingType.Barracks, typeof(NPF)},
			{BuildingType.Forge, typeof(BAI)},
			{BuildingType.TrainingCamp, typeof(TrainingCampBuilding)},
			{BuildingType.Watchtower, typeof(WatchtowerState)}
		};

		/// <summary>
		/// Owning base state; not serialised and null until UA(baseState, config) sets it.
		/// </summary>
		protected HNF IA;
		[Json] private long _lastCollectionTime;
		[Json] private BuildingActionType _buildingAction;
		[Json] private GameTimer _buildingTimer;

		[Json(TypeTag = true)] public virtual BuildingType TypeOfBuilding { get { return BuildingType.Basic; } }
		[Json] public string ConfigId { get; private set; }
		[Json] public int Level { get; private set; }
		[Json] public string Slot { get; private set; }
		[Json] public bool Active { get; private set; }
		public MPF Config { get; private set; }
		public TNF LA { get { return _buildingTimer; } }

		/// <summary>
		/// QA and DA share the one timer and differ only by _buildingAction, so at most one of them
		/// is true.
		/// </summary>
		public bool QA { get { return _buildingTimer.Active && _buildingAction == BuildingActionType.Upgrading; } }
		public bool DA { get { return _buildingTimer.Active && _buildingAction == BuildingActionType.Converting; } }
		public bool NA { get { return QA || DA; } }
		public virtual bool PA { get { return NA; } }

		//used for deserialization
		public BuildingState()
		{
			
		}

		/// <summary>
		/// Level starts at 1 when config.I is set, else at 0. At 0, CF collects nothing, and the
		/// first finished upgrade calls OnConstructionFinished.
		/// </summary>
		public BuildingState(MPF config, string slot)
		{
			ConfigId = config.Id;
			Slot = slot;
			Level = config.I ? 1 : 0;
			Active = true;
		}

		public void PF(string slot)
		{
			Slot = slot;
		}

		/// <summary>
		/// Must run after load and before any other call, since IA, Config and the timer are not
		/// saved fields.
		/// </summary>
		public void UA(HNF baseState, MPF config)
		{
			IA = baseState;
			Config = config;
			// A loaded timer is kept, and a new one is made only when none was saved; the virtual
			// UA() hook runs last, after IA and Config are set.
			if (_buildingTimer == null)
			{
				_buildingTimer = new GameTimer();
			}
			_buildingTimer.OA(IA);
			UA();
		}

		protected virtual void UA()
		{
		}

		/// <summary>
		/// The conversion is refreshed before the upgrade. The result is true only when the
		/// building is active and no timer is still running, and a timer that just finished is
		/// completed along the way.
		/// </summary>
		public virtual bool ZA()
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
			if (!QA)
			{
				return false;
			}
			if (!_buildingTimer.Finished)
			{
				return true;
			}
			// Math.Min keeps Level at MaxLevel or below. Taking _lastCollectionTime from the
			// timer's TA restarts production there instead of counting the upgrade time.
			Level = Math.Min(Level + 1, Config.MaxLevel);
			_lastCollectionTime = _buildingTimer.TA;
			if (Level == 1)
			{
				OnConstructionFinished(_lastCollectionTime);
			}
			_buildingTimer.PA();
			_buildingAction = BuildingActionType.None;
			IA.XI(new BuildingUpgradeFinishedEvent(Slot, Level));
			return false;
		}

		protected virtual void OnConstructionFinished(long finishTime)
		{
		}

		private bool RefreshConvertTimer()
		{
			if (!DA)
			{
				return false;
			}
			if (!_buildingTimer.Finished)
			{
				return true;
			}
			// Finishing a conversion leaves Level unchanged and raises KZF instead of an upgrade
			// event.
			_lastCollectionTime = _buildingTimer.TA;
			_buildingTimer.PA();
			_buildingAction = BuildingActionType.None;
			IA.XI(new KZF(Slot));
			return false;
		}

		/// <summary>
		/// Check order decides which result wins; a building that is converting and already at max
		/// level reports AlreadyConverting. The cost check through Config.KA(Level).AA(IA) comes
		/// before the construction-limit check.
		/// </summary>
		public virtual OperationResult BA()
		{
			if (!Active)
			{
				return OperationResult.BuildingInactive;
			}
			if (DA)
			{
				return OperationResult.AlreadyConverting;
			}
			if (QA)
			{
				return OperationResult.AlreadyUpgrading;
			}
			if (Level >= Config.MaxLevel)
			{
				return OperationResult.AlreadyAtMaxLevel;
			}
			int strongholdLevelRequired = MA();
			// A negative requirement, returned only for the stronghold, skips this check.
			if (strongholdLevelRequired >= 0 && IA.VA.CA.Level < strongholdLevelRequired)
			{
				return OperationResult.NeedsStrongholdUpgrade;
			}
			var upgradeResult = Config.KA(Level).AA(IA);
			if (upgradeResult != OperationResult.Ok)
			{
				return upgradeResult;
			}
			if (IA.VA.GA >= IA.VA.IA && !IA.PA.JA(GameLogicModifier.MultipleConstructions))
			{
				return OperationResult.OtherConstructionOngoing;
			}
			return OperationResult.Ok;
		}

		public int MA()
		{
			if (ConfigId == "stronghold")
			{
				return -1;
			}

			// Take a stronghold max of 20 with a threshold of 10: that leaves 10 levels. A
			// building max of 10 gives 10 >= 9, so the requirement is threshold plus Level, one
			// stronghold level per building level.
			if (Config.I)
			{
				HZF stronghold = IA.VA.CA;
				int convertToAdvancedStrongholdLevelRequired = IA.Config.Base.ConvertToAdvancedStrongholdLevelRequired;
				int strongholdLevelBetweenAdvancedCurrentAndMax = (stronghold.Config.MaxLevel - convertToAdvancedStrongholdLevelRequired);
				if (strongholdLevelBetweenAdvancedCurrentAndMax >= Config.MaxLevel - 1)
				{
					return convertToAdvancedStrongholdLevelRequired + Level;
				}
				// Integer division: with stronghold max 15, threshold 10, building max 10 and
				// level 3, this is 10 + 15 / 10 = 11.
				return convertToAdvancedStrongholdLevelRequired + Level * strongholdLevelBetweenAdvancedCurrentAndMax / Config.MaxLevel;
			}
			// Otherwise the stronghold must be one level above the building, so level 4 needs 5.
			return Level + 1;
		}

		public void BF()
		{
			XUF.SA(BA(), OperationResult.Ok, "BuildingState.cs:190");
			// Collecting before the upgrade banks output at the old level, since JF yields 0 while
			// the upgrade timer runs. The cost and the timer values both use the current Level.
			CF(true);
			Config.KA(Level).FA(IA);
			_buildingTimer.XA(Config.AA(Level).Value, Config.FA(Level).Value, 0L);
			_buildingAction = BuildingActionType.Upgrading;
			IA.XI(new BuildingUpgradeStartedEvent(Slot));
		}

		public void MF()
		{
			XUF.GA(_buildingTimer.CanSkip, "BuildingState.cs:202");
			_buildingTimer.NA();
			// Both refreshes run because MF does not check which action is pending; the one whose
			// flag is off returns at once.
			RefreshUpgradeTimer();
			RefreshConvertTimer();
		}

		public virtual OperationResult KF(bool toAdvanced)
		{
			// toAdvanced equal to Config.I rejects converting a building into the kind it already
			// is.
			if (!Config.Z || toAdvanced == Config.I)
			{
				return OperationResult.ConversionNotSupported;
			}
			if (!IA.VA.FA)
			{
				return OperationResult.NeedsStrongholdUpgrade;
			}
			if (!Active)
			{
				return OperationResult.BuildingInactive;
			}
			if (DA)
			{
				return OperationResult.AlreadyConverting;
			}
			if (QA)
			{
				return OperationResult.AlreadyUpgrading;
			}
			// Unlike BA, the MultipleConstructions modifier gives no way past this limit.
			if (IA.VA.GA >= IA.VA.IA)
			{
				return OperationResult.OtherConstructionOngoing;
			}
			return OperationResult.Ok;
		}

		/// <summary>
		/// Only clears Active; while inactive, ZA returns false and BA and KF refuse.
		/// </summary>
		public void KI()
		{
			Active = false;
		}

		public void AI(bool advanced)
		{
			Active = true;
			// An advanced conversion times with Config's level-0 upgrade values; the other
			// direction uses the base config's ConvertBuildingSeconds and skip cost.
			if (advanced)
			{
				_buildingTimer.XA(Config.AA(0).Value, Config.FA(0).Value, 0L);
			}
			else
			{
				_buildingTimer.XA(IA.Config.Base.ConvertBuildingSeconds, IA.Config.Base.ConvertBuildingSkipCost, 0L);
			}
			_buildingAction = BuildingActionType.Converting;
			IA.XI(new AZF(Slot));
		}

		public int AF(ResourceType type)
		{
			return Config.IA(type, Level);
		}

		public int FF()
		{
			return Config.EA(Level);
		}

		public int IF()
		{
			return Config.JA(Level);
		}

		public int JF()
		{
			if (Config.ProductionType == ResourceType.None || NA)
			{
				return 0;
			}
			// With 1800 time units elapsed and a rate of 600, the amount is 1800 * 600 / 3600 =
			// 300, then capped by EA(Level).
			int amount = (int)((IA.Time - _lastCollectionTime) * Config.JA(Level) / 3600L);
			if (!IA.TutorialsState.OnboardingTutorialState.CollectIronCompleted)
			{
				// Until the onboarding CollectIronCompleted flag is set, the fixed amount replaces
				// the computed one but still passes the same cap.
				amount = 2500;
			}
			return Math.Min(amount, Config.EA(Level));
		}

		public virtual bool EF()
		{
			if (NA)
			{
				return false;
			}
			if (Config.ProductionType == ResourceType.None)
			{
				return false;
			}
			// True once output exceeds a tenth of FF; with FF 1000, at least 101 must be waiting.
			return JF() > FF() / 10;
		}

		public virtual OperationResult CF(bool collectAll)
		{
			if (Level == 0)
			{
				return OperationResult.Ok;
			}
			ResourceType resourceType = Config.ProductionType;
			if (resourceType != ResourceType.None)
			{
				int generatedAmount = JF();
				int amountToCollect = RF();
				switch (resourceType)
				{
					case ResourceType.Food:
						IA.ZF(amountToCollect, true);
						break;
					case ResourceType.Iron:
						IA.VF(amountToCollect, true);
						break;
					case ResourceType.Recruits:
						IA.BF(amountToCollect, true);
						break;
				}
				IA.MissionsState.WA(new ResourceMissionEvent(resourceType, amountToCollect, true));
				// If 300 was generated but only 100 fits, the remaining 200 at a rate of 600 gives
				// an offset of 200 * 3600 / 600 = 1200. _lastCollectionTime moves back by that
				// much, so the next JF returns the uncollected 200.
				_lastCollectionTime = IA.Time - GetCollectionTimeOffset(generatedAmount - amountToCollect);
				if (amountToCollect < generatedAmount) //not all was collected due to OutOfStorage
				{
					return OperationResult.OutOfStorage;
				}
			}
			return OperationResult.Ok;
		}

		public int RF()
		{
			ResourceType resourceType = Config.ProductionType;
			int currentAmount = resourceType == ResourceType.Food ? IA.Food : resourceType == ResourceType.Iron ? IA.Iron : IA.Recruits;
			int maximumAmount = IA.VA.XA(resourceType);
			int generatedAmount = JF();
			return Math.Min(generatedAmount, maximumAmount - currentAmount);
		}

		private long GetCollectionTimeOffset(int uncollectedResourceAmount)
		{
			// Inverts JF's formula, turning an amount back into the elapsed time that produces it
			// at the current rate.
			return uncollectedResourceAmount * 3600L / Config.JA(Level);
		}

		/// <summary>
		/// Jumps straight to MaxLevel without touching the timer or raising events.
		/// </summary>
		public void II()
		{
			Level = Config.MaxLevel;
		}

		public void JI()
		{
			// Any running timer is finished through MF first, which calls XUF.GA on CanSkip. JI
			// then stops at MaxLevel, EI stops at 1, and ChangeLevel ignores values outside 1 to
			// MaxLevel.
			if (NA)
			{
				MF();
			}
			if (Level == Config.MaxLevel)
			{
				return;
			}
			Level = Level + 1;
		}

		public void EI()
		{
			if (NA)
			{
				MF();
			}
			if (Level == 1)
			{
				return;
			}
			Level = Level - 1;
		}

		public void ChangeLevel(int level)
		{
			if (NA)
			{
				MF();
			}

			if (level > Config.MaxLevel || level < 1)
			{
				return;
			}
			Level = level;
		}
	}
}
