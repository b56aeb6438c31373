using System;
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A resource that refills by one unit every ProductionSecondsPerUnit up to its maximum. Only
    /// the amount and time of the last update are stored; the current amount is derived from them.
    /// </summary>
    public sealed class TimedResourceState : ONF
    {
        private TimedResourceType _resourceType;
        private HNF _state;
        private TimedResourceConfig _config;

        [Json] private int _lastUpdateAmount;
        [Json] private long _lastUpdateTime;

        /// <summary>
        /// The cap depends on the resource: PvE energy grows with the player's level.
        /// </summary>
        public int FA
        {
            get
            {
                switch (_resourceType)
                {
                    case TimedResourceType.PveEnergy:
                        return _state.ProgressionState.CurrentLevel.MaximumPveEnergy;
                    case TimedResourceType.PvpEnergy:
                        return _state.Config.Base.MaxPvpEnergy;
                    case TimedResourceType.AllianceEnergy:
                        return _state.Config.Alliance.MaxAllianceEnergy;
                    case TimedResourceType.VideoAds:
                        return 1;
                    case TimedResourceType.WantedMissionsSkips:
                        return _state.Config.Missions.MaxSkips;
                    default:
                        return 0;
                }
            }
        }

        public bool IA => AA() >= FA;

        /// <summary>
        /// With a new state the resource starts full.
        /// </summary>
        public void Initialize(TimedResourceType resourceType, HNF state, TimedResourceConfig config, bool isNew)
        {
            _resourceType = resourceType;
            _state = state;
            _config = config;

            if (isNew)
            {
                _lastUpdateTime = state.Time;
                ChangeAmount(FA);
            }
        }

        /// <summary>
        /// The current amount: whole periods since the last update are added, up to the maximum.
        /// </summary>
        public int AA()
        {
            var elapsedUnits = (int)((_state.Time - _lastUpdateTime) / _config.ProductionSecondsPerUnit);
            return Math.Min(_lastUpdateAmount + elapsedUnits, FA);
        }

        /// <summary>
        /// Seconds until the next unit, or 0 when full. E.g. last update at 1000 with 2 units,
        /// 60s a unit, now 1130: the amount is 4 and the next unit comes at 1180, in 50s.
        /// </summary>
        public long JA()
        {
            var amount = AA();
            if (amount >= FA)
            {
                return 0;
            }

            var nextProductionTime = _lastUpdateTime + (long)(amount - _lastUpdateAmount + 1) * _config.ProductionSecondsPerUnit;
            return Math.Max(0, nextProductionTime - _state.Time);
        }

        /// <summary>
        /// Seconds until full.
        /// </summary>
        public long EA()
        {
            if (IA)
            {
                return 0;
            }

            return JA() + (long)(FA - AA() - 1) * _config.ProductionSecondsPerUnit;
        }

        /// <summary>
        /// Adds (or with a negative delta spends) units. The time already run towards the next
        /// unit is kept, unless the resource was or becomes full.
        /// </summary>
        public void ChangeAmount(int delta)
        {
            var oldAmount = AA();
            var unitDuration = _config.ProductionSecondsPerUnit;
            var nextProductionTime = _lastUpdateTime + (long)(oldAmount - _lastUpdateAmount + 1) * unitDuration;
            var remainingSeconds = Math.Max(0, nextProductionTime - _state.Time);

            var newAmount = Math.Min(oldAmount + delta, FA);

            if (oldAmount >= FA || newAmount == FA)
            {
                _lastUpdateTime = _state.Time;
            }
            else
            {
                _lastUpdateTime = _state.Time + Math.Min(remainingSeconds, unitDuration) - unitDuration;
            }
            _lastUpdateAmount = newAmount;

            XUF.GA(_lastUpdateAmount >= 0, _resourceType.ToString());
            RaiseChanged(_lastUpdateAmount - oldAmount, _lastUpdateAmount);
        }

        /// <summary>
        /// Stores the units produced so far, moving the update time on by whole periods only so the
        /// partial progress is kept.
        /// </summary>
        public void Update()
        {
            var amount = AA();
            if (amount == _lastUpdateAmount)
            {
                return;
            }

            var oldAmount = _lastUpdateAmount;
            if (amount >= FA)
            {
                _lastUpdateTime = _state.Time;
            }
            else
            {
                _lastUpdateTime += (long)(amount - _lastUpdateAmount) * _config.ProductionSecondsPerUnit;
            }
            _lastUpdateAmount = amount;
            RaiseChanged(amount - oldAmount, amount);
        }

        private void RaiseChanged(int delta, int amount)
        {
            switch (_resourceType)
            {
                case TimedResourceType.PveEnergy:
                    _state.XI(new ResourceChangedEvent(GameProgressEventType.PveEnergyChanged, delta, amount));
                    break;
                case TimedResourceType.PvpEnergy:
                    _state.XI(new ResourceChangedEvent(GameProgressEventType.PvpEnergyChanged, delta, amount));
                    break;
                case TimedResourceType.AllianceEnergy:
                    _state.XI(new VDF(delta, amount));
                    break;
                case TimedResourceType.VideoAds:
                    _state.XI(new CPF(amount > 0));
                    break;
            }
        }
    }
}
