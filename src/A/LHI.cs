using System;
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// The watchtower: it makes food and iron at its level's rate per hour, raised by every held
    /// outpost, up to its level's capacity, and can be emptied once per collect timeout. The
    /// stored amounts are valid as of _lastResourcesUpdatedTime; production since then is added
    /// when read. Rates and capacities come from its building config, the same for both
    /// resources.
    /// </summary>
    public sealed class LHI : IZF, UHI
    {
        [Json] private int _lastFoodGenerated;
        [Json] private int _lastIronGenerated;
        [Json] private long _lastResourcesCollectionTime;
        [Json] private long _lastResourcesUpdatedTime;

        public LHI()
        {
        }

        public LHI(MPF config, string slot) : base(config, slot)
        {
        }

        public override BuildingType TypeOfBuilding
        {
            get { return BuildingType.Watchtower; }
        }

        /// <summary>
        /// Seconds left until the next collection; 0 once the timeout has passed.
        /// </summary>
        public int DF
        {
            get
            {
                long secondsSinceCollection = IA.Time - _lastResourcesCollectionTime;
                return Math.Max(0, (int) (IA.Config.Base.ShowCollectTimeout - secondsSinceCollection));
            }
        }

        /// <summary>
        /// True only when both food and iron have reached capacity.
        /// </summary>
        public bool LF
        {
            get { return JF(ResourceType.Food) >= FF(ResourceType.Food, Level) && JF(ResourceType.Iron) >= FF(ResourceType.Iron, Level); }
        }

        /// <summary>
        /// Capacity of a level; nothing below level 1 or for other resources.
        /// </summary>
        public int FF(ResourceType type, int level)
        {
            if (level < 1 || (type != ResourceType.Food && type != ResourceType.Iron))
            {
                return 0;
            }

            return Config.EA(level);
        }

        /// <summary>
        /// Production per hour of a level: each outpost adds OutpostContributionPerMil per mille,
        /// e.g. 100 with 3 outposts at 50 per mille gives 115.
        /// </summary>
        public int IF(ResourceType type, int level)
        {
            if (level < 1 || (type != ResourceType.Food && type != ResourceType.Iron))
            {
                return 0;
            }

            int bonusPerMil = IA.BA.CA * IA.Config.Base.OutpostContributionPerMil;
            return Config.JA(level) * (1000 + bonusPerMil) / 1000;
        }

        /// <summary>
        /// What has been made so far, up to the capacity.
        /// </summary>
        public int JF(ResourceType type)
        {
            int alreadyGenerated = type == ResourceType.Food ? _lastFoodGenerated : _lastIronGenerated;
            int producedSinceUpdate = Produced(type, IA.Time - _lastResourcesUpdatedTime);
            return Math.Min(alreadyGenerated + producedSinceUpdate, FF(type, Level));
        }

        private int Produced(ResourceType type, long elapsedSeconds)
        {
            return (int) (elapsedSeconds * IF(type, Level) / 3600L);
        }

        /// <summary>
        /// What has been made, limited by the free storage space.
        /// </summary>
        public int RF(ResourceType type)
        {
            int current = type == ResourceType.Food ? IA.Food : IA.Iron;
            return Math.Min(JF(type), IA.VA.XA(type) - current);
        }

        /// <summary>
        /// Collecting needs the timeout to have passed and something to have been made.
        /// </summary>
        public OperationResult TF()
        {
            bool timeoutPassed = IA.Time - _lastResourcesCollectionTime >= IA.Config.Base.ShowCollectTimeout;
            if (timeoutPassed && (JF(ResourceType.Food) > 0 || JF(ResourceType.Iron) > 0))
            {
                return OperationResult.Ok;
            }

            return OperationResult.InvalidWatchtowerState;
        }

        public override bool EF()
        {
            return TF() == OperationResult.Ok;
        }

        /// <summary>
        /// Saves the current amounts and moves the update time to now, without changing totals.
        /// </summary>
        public void QF()
        {
            _lastIronGenerated = JF(ResourceType.Iron);
            _lastFoodGenerated = JF(ResourceType.Food);
            _lastResourcesUpdatedTime = IA.Time;
        }

        /// <summary>
        /// Before an upgrade (collectAll) the amounts made so far are only saved. Otherwise both
        /// resources are collected as far as storage allows; what does not fit stays here.
        /// </summary>
        public override OperationResult CF(bool collectAll)
        {
            if (collectAll)
            {
                QF();
                return OperationResult.Ok;
            }

            XUF.SA(TF(), OperationResult.Ok, "WatchtowerState.cs:92");

            int generated = JF(ResourceType.Iron);
            int collected = RF(ResourceType.Iron);
            IA.VF(collected, false);
            _lastIronGenerated = generated - collected;

            generated = JF(ResourceType.Food);
            collected = RF(ResourceType.Food);
            IA.ZF(collected, false);
            _lastFoodGenerated = generated - collected;

            _lastResourcesCollectionTime = IA.Time;
            _lastResourcesUpdatedTime = IA.Time;
            IA.XI(new JZF(Slot, false));

            if (_lastIronGenerated > 0)
            {
                return OperationResult.OutOfIronStorage;
            }

            if (_lastFoodGenerated > 0)
            {
                return OperationResult.OutOfFoodStorage;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Brings both resources up to date, then removes amount less what would have been made
        /// since sinceTime, keeping the result between 0 and the capacity.
        /// </summary>
        public void LI(ResourceType type, int amount, long sinceTime)
        {
            _lastIronGenerated = JF(ResourceType.Iron);
            _lastFoodGenerated = JF(ResourceType.Food);

            int amountToRemove = Math.Max(0, amount - Produced(type, IA.Time - sinceTime));
            switch (type)
            {
                case ResourceType.Iron:
                    _lastIronGenerated = Math.Max(0, Math.Min(_lastIronGenerated - amountToRemove, FF(ResourceType.Iron, Level)));
                    break;
                case ResourceType.Food:
                    _lastFoodGenerated = Math.Max(0, Math.Min(_lastFoodGenerated - amountToRemove, FF(ResourceType.Food, Level)));
                    break;
            }

            _lastResourcesUpdatedTime = IA.Time;
        }

        /// <summary>
        /// When the construction finishes the watchtower starts empty, counting from now.
        /// </summary>
        public override bool ZA()
        {
            int level = Level;
            bool result = base.ZA();
            if (level == 0 && Level > 0)
            {
                _lastFoodGenerated = 0;
                _lastIronGenerated = 0;
                _lastResourcesUpdatedTime = IA.Time;
                _lastResourcesCollectionTime = IA.Time;
            }

            return result;
        }
    }
}
