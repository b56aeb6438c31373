using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogic.Tutorials;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    /// <summary>
    /// A base building whose level, slot, active flag and one upgrade/convert timer are saved;
    /// barracks, forge, training camp and watchtower add their own behaviour through the virtual
    /// members.
    /// </summary>
    public class IZF : HZF
    {
        /// <summary>
        /// Saved buildings carry TypeOfBuilding as their type tag; the JSON reader picks the class
        /// from this table.
        /// </summary>
        [UsedImplicitly]
        private static Dictionary<object, Type> _typesByTag = new Dictionary<object, Type>
        {
            { BuildingType.Basic, typeof(IZF) },
            { BuildingType.Barracks, typeof(NPF) },
            { BuildingType.Forge, typeof(BAI) },
            { BuildingType.TrainingCamp, typeof(NRI) },
            { BuildingType.Watchtower, typeof(LHI) }
        };

        /// <summary>
        /// What the building timer is counting down.
        /// </summary>
        private enum BuildingJob
        {
            None = 0,
            Upgrading = 1,
            Converting = 2
        }

        protected HNF IA;

        [Json] private long _lastCollectionTime;
        [Json] private BuildingJob _buildingAction;
        [Json] private YNF _buildingTimer;

        [Json(TypeTag = true)]
        public virtual BuildingType TypeOfBuilding
        {
            get { return BuildingType.Basic; }
        }

        [Json] public string ConfigId { get; private set; }
        [Json] public int Level { get; private set; }
        [Json] public string Slot { get; private set; }
        [Json] public bool Active { get; private set; }

        public MPF Config { get; private set; }

        public TNF LA
        {
            get { return _buildingTimer; }
        }

        public bool QA
        {
            get { return _buildingTimer.Active && _buildingAction == BuildingJob.Upgrading; }
        }

        public bool DA
        {
            get { return _buildingTimer.Active && _buildingAction == BuildingJob.Converting; }
        }

        public bool NA
        {
            get { return QA || DA; }
        }

        public bool PA
        {
            get { return NA; }
        }

        public IZF()
        {
        }

        /// <summary>
        /// Advanced buildings start at level 1; basic ones start at 0 and reach level 1 when their
        /// first upgrade finishes.
        /// </summary>
        public IZF(MPF config, string slot)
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
        /// Must run after load and before any other call, since the game, the config and the timer's
        /// clock are not saved.
        /// </summary>
        public void UA(HNF game, MPF config)
        {
            IA = game;
            Config = config;
            if (_buildingTimer == null)
            {
                _buildingTimer = new YNF();
            }
            _buildingTimer.OA(game);
            UA();
        }

        protected virtual void UA()
        {
        }

        /// <summary>
        /// Applies a finished upgrade or conversion. True only when the building is active and no
        /// timer is running; a timer applied in this call still gives false.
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
            Level = Math.Min(Level + 1, Config.MaxLevel);
            // Production restarts from the moment the timer ended, so time after it still counts.
            _lastCollectionTime = _buildingTimer.TA;
            _buildingTimer.PA();
            _buildingAction = BuildingJob.None;
            IA.XI(new EZF(Slot, Level));
            return false;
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
            _lastCollectionTime = _buildingTimer.TA;
            _buildingTimer.PA();
            _buildingAction = BuildingJob.None;
            IA.XI(new KZF(Slot));
            return false;
        }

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
            var strongholdLevelRequired = MA();
            if (strongholdLevelRequired >= 0 && IA.VA.CA.Level < strongholdLevelRequired)
            {
                return OperationResult.NeedsStrongholdUpgrade;
            }
            // Upgrading from level N pays level N's cost.
            var result = Config.KA(Level).AA(IA);
            if (result != OperationResult.Ok)
            {
                return result;
            }
            // MultipleConstructions lifts the construction limit for upgrades only.
            if (IA.VA.GA >= IA.VA.IA && !IA.PA.JA(GameLogicModifier.MultipleConstructions))
            {
                return OperationResult.OtherConstructionOngoing;
            }
            return OperationResult.Ok;
        }

        /// <summary>
        /// Stronghold level the next upgrade needs; -1 for the stronghold itself.
        /// </summary>
        public int MA()
        {
            if (ConfigId == "stronghold")
            {
                return -1;
            }
            if (Config.I)
            {
                var stronghold = IA.VA.CA;
                var required = IA.Config.Base.ConvertToAdvancedStrongholdLevelRequired;
                // With enough stronghold levels above the threshold each building level needs one
                // more; otherwise the levels are spread in proportion.
                if (stronghold.Config.MaxLevel - required >= Config.MaxLevel - 1)
                {
                    return required + Level;
                }
                return required + Level * stronghold.Config.MaxLevel / Config.MaxLevel;
            }
            return Level + 1;
        }

        public void BF()
        {
            XUF.SA(BA(), OperationResult.Ok, "BuildingState.cs:190");
            // Production stops while upgrading, so what was made is collected first.
            CF(true);
            Config.KA(Level).FA(IA);
            _buildingTimer.XA(Config.AA(Level).Value, Config.FA(Level).Value);
            _buildingAction = BuildingJob.Upgrading;
            IA.XI(new CZF(Slot));
        }

        public virtual OperationResult KF(bool toAdvanced)
        {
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
            if (IA.VA.GA >= IA.VA.IA)
            {
                return OperationResult.OtherConstructionOngoing;
            }
            return OperationResult.Ok;
        }

        public void KI()
        {
            Active = false;
        }

        /// <summary>
        /// Becoming advanced uses the new config's level-0 build time and skip cost; going back uses
        /// the base-wide convert values.
        /// </summary>
        public void AI(bool advanced)
        {
            Active = true;
            if (advanced)
            {
                _buildingTimer.XA(Config.AA(0).Value, Config.FA(0).Value);
            }
            else
            {
                _buildingTimer.XA(IA.Config.Base.ConvertBuildingSeconds, IA.Config.Base.ConvertBuildingSkipCost);
            }
            _buildingAction = BuildingJob.Converting;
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
            // Hourly rate prorated by elapsed seconds: 1800 s at 600 per hour gives 300.
            var amount = (int)((IA.Time - _lastCollectionTime) * Config.JA(Level) / 3600L);
            return Math.Min(amount, Config.EA(Level));
        }

        /// <summary>
        /// Ready once more than a tenth of the production cap has built up.
        /// </summary>
        public virtual bool EF()
        {
            if (NA || Config.ProductionType == ResourceType.None)
            {
                return false;
            }
            return JF() > FF() / 10;
        }

        public virtual OperationResult CF(bool collectAll)
        {
            // A level-0 building is still being built and has nothing to collect.
            if (Level == 0)
            {
                return OperationResult.Ok;
            }
            var type = Config.ProductionType;
            if (type != ResourceType.None)
            {
                var generated = JF();
                var collected = RF();
                switch (type)
                {
                    case ResourceType.Food:
                        IA.ZF(collected, false);
                        break;
                    case ResourceType.Iron:
                        IA.VF(collected, false);
                        break;
                    case ResourceType.Recruits:
                        IA.BF(collected, false);
                        break;
                }
                // What did not fit in storage is kept by moving the collection time back by the
                // seconds it took to make.
                _lastCollectionTime = IA.Time - (generated - collected) * 3600L / Config.JA(Level);
                if (collected < generated)
                {
                    return OperationResult.OutOfStorage;
                }
            }
            return OperationResult.Ok;
        }

        /// <summary>
        /// What was made, limited by the free storage space.
        /// </summary>
        public int RF()
        {
            var type = Config.ProductionType;
            var current = type == ResourceType.Food ? IA.Food : type == ResourceType.Iron ? IA.Iron : IA.Recruits;
            return Math.Min(JF(), IA.VA.XA(type) - current);
        }

        public void II()
        {
            Level = Config.MaxLevel;
        }

        /// <summary>
        /// Pays to finish the running upgrade or conversion at once and applies it.
        /// </summary>
        public void MF()
        {
            XUF.GA(_buildingTimer.CanSkip, "BuildingState.cs:202");
            _buildingTimer.NA();
            // Either job may own the timer, so both are applied.
            RefreshUpgradeTimer();
            RefreshConvertTimer();
        }

        /// <summary>
        /// One level up, up to the max; a running timer is finished first so it cannot undo the
        /// change.
        /// </summary>
        public void JI()
        {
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

        /// <summary>
        /// One level down, not below 1.
        /// </summary>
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
    }
}
