/*
 * Config and state for resources that refill one unit every ProductionSecondsPerUnit seconds up to
 * a type-specific cap. The state stores just an amount and the time it was last settled. Current
 * amount, time to the next unit and time to full are all derived from those two values and the
 * game clock on each call. Initialize must run before anything else, since every member reads the
 * type, data and config it sets. Changes settle the stored pair and raise a typed progress event.
 */
using System;
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class TimedResourceConfig
    {
        /// <summary>
        /// Divisor in AA and multiplier in every timing formula, so it must be positive.
        /// </summary>
        [Json] public int ProductionSecondsPerUnit;
    }

    public sealed class TimedResourceState : ONF
    {
        /// <summary>
        /// Set by Initialize, not serialized; only the two [Json] fields persist.
        /// </summary>
        TimedResourceType _resourceType;
        HNF _data;
        [Json] int _lastUpdateAmount;
        [Json] long _lastUpdateTime;

        public TimedResourceState()
        {
        }

        public TimedResourceConfig Config { get; private set; }

        /// <summary>
        /// Cap by resource type: it comes from the current level, base config, alliance config or
        /// missions config, 1 for video ads, and 0 for any other type.
        /// </summary>
        public int FA
        {
            get
            {
                switch (_resourceType) {
                    case TimedResourceType.PveEnergy:
                        return _data.ProgressionState.CurrentLevel.MaximumPveEnergy;
                    case TimedResourceType.PvpEnergy:
                        return _data.Config.Base.MaxPvpEnergy;
                    case TimedResourceType.AllianceEnergy:
                        return _data.Config.Alliance.MaxAllianceEnergy;
                    case TimedResourceType.VideoAds:
                        return 1;
                    case TimedResourceType.WantedMissionsSkips:
                        return _data.Config.Missions.MaxSkips;
                    default:
                        return 0;
                }
            }
        }

        public bool IA { get { return AA() >= FA; } }

        /// <summary>
        /// Seconds until the next unit. Example: last update 1000 with 2 units, 60 s per unit, now
        /// 1130. AA gives 2 + 130/60 = 4, next unit at 1000 + (4-2+1)*60 = 1180, so the result is
        /// 50.
        /// </summary>
        public long JA()
        {
            int amount = AA();
            if (amount >= FA) {
                return 0;
            }

            long approximateNextProductionTime = _lastUpdateTime + (amount - _lastUpdateAmount + 1) * Config.ProductionSecondsPerUnit;
            return Math.Max(0, approximateNextProductionTime - _data.Time);
        }

        /// <summary>
        /// Time to full is the wait for the next unit plus whole units for the rest. With cap 6 and
        /// the numbers above: 50 + (6-4-1)*60 = 110.
        /// </summary>
        public long EA()
        {
            return IA ? 0 : JA() + (FA - AA() - 1) * Config.ProductionSecondsPerUnit;
        }

        public void Initialize(TimedResourceType resourceType, HNF data, TimedResourceConfig config, bool fillUp)
        {
            _resourceType = resourceType;
            _data = data;
            Config = config;

            // ChangeAmount clamps to the cap, so passing FA fills up from any amount and raises
            // one event.
            if (fillUp) {
                ChangeAmount(FA);
            }
        }

        //this function returns the amount of current resource
        public int AA()
        {
            // Integer division drops a partial unit, and the cap hides any production beyond it.
            int elapsedUnits = (int)((_data.Time - _lastUpdateTime) / Config.ProductionSecondsPerUnit);
            return Math.Min(_lastUpdateAmount + elapsedUnits, FA);
        }

        /// <summary>
        /// Applies a gain or spend while keeping progress toward the next unit. Example: 60 s
        /// units, stored 2 at 1000, now 1130, so oldAmount is 4 with 50 s to go. Delta -1 stores 3
        /// at 1130 + 50 - 60 = 1120, so the next unit still lands at 1180.
        /// </summary>
        public void ChangeAmount(int delta)
        {
            int oldAmount = AA();

            int unitDuration = Config.ProductionSecondsPerUnit;
            int lastAmount = _lastUpdateAmount;
            long approximateNextProductionTime = _lastUpdateTime + (oldAmount - lastAmount + 1) * unitDuration;
            long remainingSeconds = Math.Max(0, approximateNextProductionTime - _data.Time);

            // Only the upper bound is clamped here.
            int newAmount = Math.Min(oldAmount + delta, FA);

            // special case when the old amount is already at its maximum, or the new amount will be
            if (oldAmount == FA || newAmount == FA) {
                // At the cap no progress accrues, so the clock restarts now and the next unit
                // after a spend from full needs a full interval.
                _lastUpdateTime = _data.Time;
            } else {
                _lastUpdateTime = _data.Time + Math.Min(remainingSeconds, unitDuration) - unitDuration;
            }
            _lastUpdateAmount = newAmount;

            XUF.GA(_lastUpdateAmount >= 0, _resourceType.ToString());
            // The reported delta is measured against the clamped result. From 9 with cap 10, delta
            // +3 reports +1.
            RaiseChanged(_lastUpdateAmount - oldAmount, _lastUpdateAmount);
        }

        /// <summary>
        /// Settles whole produced units into the stored pair. Time moves forward by exactly units
        /// times interval, so a partial interval carries over, and no event is raised when nothing
        /// was produced.
        /// </summary>
        public void Update()
        {
            int amount = AA();
            if (amount == _lastUpdateAmount) {
                return;
            }

            int oldAmount = _lastUpdateAmount;
            _lastUpdateTime += (amount - _lastUpdateAmount) * Config.ProductionSecondsPerUnit;
            _lastUpdateAmount = amount;
            RaiseChanged(amount - oldAmount, amount);
        }

        /// <summary>
        /// Types without a case here, such as WantedMissionsSkips, raise no event. Video ads report
        /// only whether any view is left.
        /// </summary>
        void RaiseChanged(int delta, int amount)
        {
            switch (_resourceType) {
                case TimedResourceType.PveEnergy:
                    _data.XI(new PveEnergyChangedEvent(delta, amount));
                    break;
                case TimedResourceType.PvpEnergy:
                    _data.XI(new PvpEnergyChangedEvent(delta, amount));
                    break;
                case TimedResourceType.AllianceEnergy:
                    _data.XI(new VDF(delta, amount));
                    break;
                case TimedResourceType.VideoAds:
                    _data.XI(new CPF(amount > 0));
                    break;
            }
        }
    }
}
