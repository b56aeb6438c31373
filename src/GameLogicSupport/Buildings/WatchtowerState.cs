/*
 * Tracks the food and iron that a watchtower produces between collections. Amounts are computed on
 * demand: the _last*Generated fields hold a snapshot taken at _lastResourcesUpdatedTime. JF adds
 * output accrued since then at the hourly rate from IF and caps the total at FF. CF moves whatever
 * fits into storage (through RF), keeps the rest as the new snapshot and resets both timestamps.
 * LI and QF fold accrued output into the snapshot and restart accrual at IA.Time. TF gates
 * collection on a cooldown since the last collection and on there being something to collect.
 */
using System;
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;

namespace A
{
    public sealed class WatchtowerState : BuildingState, UHI
    {
        /// <summary>
        /// Uncollected amount as of _lastResourcesUpdatedTime; JF adds what was produced after that
        /// time.
        /// </summary>
        [Json]
        private int _lastFoodGenerated;

        [Json]
        private int _lastIronGenerated;

        /// <summary>
        /// Start of the collection cooldown that DF and TF measure.
        /// </summary>
        [Json]
        private long _lastResourcesCollectionTime;

        /// <summary>
        /// Base time for accrual in JF; moved forward whenever the snapshot is refreshed, so output
        /// is never counted twice.
        /// </summary>
        [Json]
        private long _lastResourcesUpdatedTime;

        public WatchtowerState()
        {
        }

        public WatchtowerState(MPF config, string slot)
            : base(config, slot)
        {
        }

        public override BuildingType TypeOfBuilding
        {
            get { return BuildingType.Watchtower; }
        }

        /// <summary>
        /// Seconds left on the cooldown, never negative: with ShowCollectTimeout 300 and 120
        /// seconds since collection the result is 180.
        /// </summary>
        public int DF
        {
            get
            {
                long secondsSinceCollection = IA.Time - _lastResourcesCollectionTime;
                return Math.Max(0, (int)(IA.Config.Base.ShowCollectTimeout - secondsSinceCollection));
            }
        }

        public bool LF
        {
            get
            {
                // True only when both resources have reached the FF cap for the current Level.
                bool foodFull = JF(ResourceType.Food) >= FF(ResourceType.Food, Level);
                bool ironFull = JF(ResourceType.Iron) >= FF(ResourceType.Iron, Level);
                return foodFull && ironFull;
            }
        }

        /// <summary>
        /// Accrual and the cooldown both start from zero at the finish time.
        /// </summary>
        protected override void OnConstructionFinished(long time)
        {
            _lastFoodGenerated = 0;
            _lastIronGenerated = 0;
            _lastResourcesUpdatedTime = time;
            _lastResourcesCollectionTime = time;
        }

        /// <summary>
        /// The cap is the same for food and iron, taken from Config.EA for the level; any other
        /// resource, or a level below 1, gives 0.
        /// </summary>
        public int FF(ResourceType resourceType, int level)
        {
            if (level < 1 || (resourceType != ResourceType.Food && resourceType != ResourceType.Iron))
            {
                return 0;
            }

            return Config.EA(level);
        }

        public int IF(ResourceType resourceType, int level)
        {
            if (level < 1 || (resourceType != ResourceType.Food && resourceType != ResourceType.Iron))
            {
                return 0;
            }

            // The bonus is in thousandths. With Config.JA(level) = 600, IA.BA.CA = 2 and 50 per
            // mil, the bonus is 100 and the rate is 600 * 1100 / 1000 = 660, truncated by integer
            // division.
            int bonusPerMil = IA.BA.CA * IA.Config.Base.OutpostContributionPerMil;
            return Config.JA(level) * (1000 + bonusPerMil) / 1000;
        }

        public int JF(ResourceType resourceType)
        {
            int alreadyGenerated = resourceType == ResourceType.Food ? _lastFoodGenerated : _lastIronGenerated;
            // Output is recomputed from the elapsed time at the rate for the current Level, so a
            // rate change applies to the whole time since the last update.
            int producedSinceUpdate = CalculateProduction(resourceType, IA.Time - _lastResourcesUpdatedTime);
            // Example: snapshot 50, rate 360, 1800 seconds elapsed gives 50 + 180 = 230, and with
            // FF at 200 the result is 200.
            return Math.Min(alreadyGenerated + producedSinceUpdate, FF(resourceType, Level));
        }

        private int CalculateProduction(ResourceType resourceType, long elapsedSeconds)
        {
            // Multiplying before dividing keeps partial hours: 1800 * 360 / 3600 = 180. The long
            // product is cast to int only after the division.
            return (int)(elapsedSeconds * IF(resourceType, Level) / 3600L);
        }

        /// <summary>
        /// Amount that can be collected now, limited by free storage: with 900 food held, IA.VA.XA
        /// giving 1000 and 230 generated, the result is Math.Min(230, 100) = 100.
        /// </summary>
        public int RF(ResourceType resourceType)
        {
            int currentAmount = resourceType == ResourceType.Food ? IA.Food : IA.Iron;
            int storageCapacity = IA.VA.XA(resourceType);
            int generated = JF(resourceType);
            // Limited by free storage space. If storage is already over capacity the result is
            // zero.
            return Math.Max(0, Math.Min(generated, storageCapacity - currentAmount));
        }

        public OperationResult TF()
        {
            // Both conditions must hold; a full cooldown with nothing accrued still returns
            // InvalidWatchtowerState.
            bool cooldownPassed = IA.Time - _lastResourcesCollectionTime >= IA.Config.Base.ShowCollectTimeout;

            if (cooldownPassed && (JF(ResourceType.Food) > 0 || JF(ResourceType.Iron) > 0))
            {
                return OperationResult.Ok;
            }

            return OperationResult.InvalidWatchtowerState;
        }

        public override OperationResult CF(bool skipCollection)
        {
            // When skipCollection is true nothing is collected.
            if (skipCollection)
            {
                return OperationResult.Ok;
            }

            XUF.SA(TF(), OperationResult.Ok, "WatchtowerState.cs:92");

            // generated is read before collecting, so the leftover stored in the snapshot is
            // generated minus collected, for example 230 - 100 = 130.
            int generated = JF(ResourceType.Iron);
            int collected = RF(ResourceType.Iron);
            IA.VF(collected, true);
            // The mission event carries the amount actually collected, which may be 0 when storage
            // is full.
            IA.MissionsState.WA(new ResourceMissionEvent(ResourceType.Iron, collected, true));
            _lastIronGenerated = generated - collected;

            generated = JF(ResourceType.Food);
            collected = RF(ResourceType.Food);
            IA.ZF(collected, true);
            IA.MissionsState.WA(new ResourceMissionEvent(ResourceType.Food, collected, true));
            _lastFoodGenerated = generated - collected;

            // Both timestamps move together: the cooldown restarts, and accrual resumes from the
            // leftover snapshot.
            _lastResourcesCollectionTime = IA.Time;
            _lastResourcesUpdatedTime = IA.Time;

            // Raised before the leftover checks, so it is also raised when an OutOf*Storage result
            // follows.
            IA.XI(new BuildingUpdatedEvent(Slot, false));

            // Anything left behind means the storage could not hold it
            if (_lastIronGenerated > 0)
            {
                // Iron is checked first, so when both resources remain this is the result
                // returned.
                return OperationResult.OutOfIronStorage;
            }

            if (_lastFoodGenerated > 0)
            {
                return OperationResult.OutOfFoodStorage;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Removes amount from the stored output, minus whatever would have been produced since
        /// sinceTime at the current rate. Example: amount 100, 600 seconds ago, rate 360 gives 60
        /// produced, so 40 is removed. The result is clamped to the range 0 to FF.
        /// </summary>
        public void LI(ResourceType resourceType, int amount, long sinceTime)
        {
            // Both resources are snapshotted first, so the removal applies to up-to-date totals;
            // the timestamp reset at the end keeps this accrual from being counted again.
            _lastIronGenerated = JF(ResourceType.Iron);
            _lastFoodGenerated = JF(ResourceType.Food);

            int amountToRemove = Math.Max(0, amount - CalculateProduction(resourceType, IA.Time - sinceTime));

            // A resource other than iron or food only re-snapshots; nothing is removed.
            switch (resourceType)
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
        /// Freezes what has accrued so far at the current rate and restarts accrual at IA.Time.
        /// Calling it before Level or the rate inputs change keeps earlier time at the old rate.
        /// </summary>
        public void QF()
        {
            _lastIronGenerated = JF(ResourceType.Iron);
            _lastFoodGenerated = JF(ResourceType.Food);
            _lastResourcesUpdatedTime = IA.Time;
        }

        public override bool EF()
        {
            // Same condition as TF, as a boolean.
            return TF() == OperationResult.Ok;
        }
    }
}
