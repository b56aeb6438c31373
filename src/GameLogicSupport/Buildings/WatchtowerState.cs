using System;
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;
using GameLogicSupport.Operations;

namespace GameLogicSupport.Buildings
{
    /// <summary>
    /// Resources accumulate lazily. The stored amounts are valid as of _lastResourcesUpdatedTime,
    /// and production since then is added when read, up to the capacity.
    /// </summary>
    public sealed class WatchtowerState : BaseBuildingState, ICollectableBuilding, IResourceProducingBuilding
    {
        [Json]
        private int _lastFoodGenerated;

        [Json]
        private int _lastIronGenerated;

        /// <summary>
        /// Starts the collection cooldown; collecting resets it.
        /// </summary>
        [Json]
        private long _lastResourcesCollectionTime;

        /// <summary>
        /// Base time for lazy production. Every write to _lastIronGenerated or _lastFoodGenerated
        /// has to move this to now, or time already counted is counted again.
        /// </summary>
        [Json]
        private long _lastResourcesUpdatedTime;

        private WatchtowerConfig _config;

        public WatchtowerState()
        {
        }

        public WatchtowerState(BuildingDefinition definition, string slot)
            : base(definition, slot)
        {
        }

        public override BuildingType TypeOfBuilding
        {
            get { return BuildingType.Watchtower; }
        }

        public int SecondsUntilCollect
        {
            get
            {
                long secondsSinceCollection = GameState.Time - _lastResourcesCollectionTime;
                // Never negative: once the cooldown has passed this reads 0.
                return Math.Max(0, (int)(_config.SecondsToCollectFromWatchtower - secondsSinceCollection));
            }
        }

        /// <summary>
        /// Only true when both food and iron have reached capacity.
        /// </summary>
        public bool IsFull
        {
            get
            {
                bool foodFull = GetGeneratedAmount(ResourceType.Food) >= GetCapacity(ResourceType.Food, Level);
                bool ironFull = GetGeneratedAmount(ResourceType.Iron) >= GetCapacity(ResourceType.Iron, Level);
                return foodFull && ironFull;
            }
        }

        protected override void InitializeConfig()
        {
            _config = GameState.Config.Watchtower;
        }

        protected override void OnBuilt(long time)
        {
            _lastFoodGenerated = 0;
            _lastIronGenerated = 0;
            _lastResourcesUpdatedTime = time;
            _lastResourcesCollectionTime = time;
        }

        public int GetCapacity(ResourceType resourceType, int level)
        {
            return _config.GetProductionCapacity(resourceType, level);
        }

        /// <summary>
        /// Each outpost adds OutpostContributionPerMil per mille. For example, a speed of 100 with
        /// 3 outposts at 50 per mille gives 100 * 1150 / 1000 = 115 per hour. Integer division
        /// truncates.
        /// </summary>
        public int GetProductionPerHour(ResourceType resourceType, int level)
        {
            int bonusPerMil = GameState.BaseState.OutpostCount * GameState.Config.Base.OutpostContributionPerMil;
            return _config.GetProductionSpeed(resourceType, level) * (1000 + bonusPerMil) / 1000;
        }

        public int GetGeneratedAmount(ResourceType resourceType)
        {
            int alreadyGenerated = resourceType == ResourceType.Food ? _lastFoodGenerated : _lastIronGenerated;
            int producedSinceUpdate = CalculateProduction(resourceType, GameState.Time - _lastResourcesUpdatedTime);
            // Capped at the level's capacity, so an idle watchtower stops at full.
            return Math.Min(alreadyGenerated + producedSinceUpdate, GetCapacity(resourceType, Level));
        }

        private int CalculateProduction(ResourceType resourceType, long elapsedSeconds)
        {
            // Multiplies before dividing so that short intervals still count: 1800 s at 115/h
            // gives 57. The cast to int can overflow for extreme elapsed times.
            return (int)(elapsedSeconds * GetProductionPerHour(resourceType, Level) / 3600L);
        }

        public int GetCollectableAmount(ResourceType resourceType)
        {
            int currentAmount = GameState.GetResourceAmount(resourceType);
            int storageCapacity = GameState.Storage.GetCapacity(resourceType);
            int generated = GetGeneratedAmount(resourceType);
            // Limited by free storage space. If storage is already over capacity the result is
            // negative.
            return Math.Min(generated, storageCapacity - currentAmount);
        }

        public OperationResult CheckCanCollect()
        {
            // Collecting needs both the cooldown to have passed and something to have been
            // produced.
            bool cooldownPassed = GameState.Time - _lastResourcesCollectionTime >= _config.SecondsToCollectFromWatchtower;

            if (cooldownPassed && (GetGeneratedAmount(ResourceType.Food) > 0 || GetGeneratedAmount(ResourceType.Iron) > 0))
            {
                return OperationResult.Ok;
            }

            return OperationResult.WatchtowerNotReady;
        }

        public override OperationResult Interact(bool skipCollection)
        {
            // When skipCollection is true, only the base interaction runs and nothing is
            // collected.
            base.Interact(skipCollection);

            if (skipCollection)
            {
                return OperationResult.Ok;
            }

            SharedUtils.AssertEquals(CheckCanCollect(), OperationResult.Ok, "WatchtowerState.cs:92");

            // The generated amount is read before adding the iron, so only what storage refused is
            // kept.
            int generated = GetGeneratedAmount(ResourceType.Iron);
            int collected = GetCollectableAmount(ResourceType.Iron);
            GameState.AddIron(collected, false);
            GameState.MissionsState.TrackEvent(new ResourceCollectedEvent(ResourceType.Iron, collected, true));
            _lastIronGenerated = generated - collected;

            // Food is read only after iron has been handled; any order of operations here is safe
            // because the update time has not moved yet.
            generated = GetGeneratedAmount(ResourceType.Food);
            collected = GetCollectableAmount(ResourceType.Food);
            GameState.AddFood(collected, false);
            GameState.MissionsState.TrackEvent(new ResourceCollectedEvent(ResourceType.Food, collected, true));
            _lastFoodGenerated = generated - collected;

            // Both times are reset together so the leftovers are not produced again.
            _lastResourcesCollectionTime = GameState.Time;
            _lastResourcesUpdatedTime = GameState.Time;

            GameState.AddDelayedGameStateOperation(new BuildingUpdatedOperation(Slot, false));

            // Anything left behind means the storage could not hold it
            if (_lastIronGenerated > 0)
            {
                // When both storages are full, only the iron result is reported.
                return OperationResult.IronStorageFull;
            }

            if (_lastFoodGenerated > 0)
            {
                return OperationResult.FoodStorageFull;
            }

            return OperationResult.Ok;
        }

        /// <summary>
        /// Brings both resources up to date, then removes amount minus what would have been
        /// produced since sinceTime. The result stays between 0 and the capacity.
        /// </summary>
        public void RemoveGeneratedResources(ResourceType resourceType, int amount, long sinceTime)
        {
            _lastIronGenerated = GetGeneratedAmount(ResourceType.Iron);
            _lastFoodGenerated = GetGeneratedAmount(ResourceType.Food);

            int amountToRemove = Math.Max(0, amount - CalculateProduction(resourceType, GameState.Time - sinceTime));

            switch (resourceType)
            {
                case ResourceType.Iron:
                    _lastIronGenerated = Math.Max(0, Math.Min(_lastIronGenerated - amountToRemove, GetCapacity(ResourceType.Iron, Level)));
                    break;

                case ResourceType.Food:
                    _lastFoodGenerated = Math.Max(0, Math.Min(_lastFoodGenerated - amountToRemove, GetCapacity(ResourceType.Food, Level)));
                    break;
            }

            _lastResourcesUpdatedTime = GameState.Time;
        }

        /// <summary>
        /// Saves the current amounts and moves the update time to now, without changing any totals.
        /// </summary>
        public void UpdateGeneratedResources()
        {
            _lastIronGenerated = GetGeneratedAmount(ResourceType.Iron);
            _lastFoodGenerated = GetGeneratedAmount(ResourceType.Food);
            _lastResourcesUpdatedTime = GameState.Time;
        }

        public override bool CanInteract()
        {
            return CheckCanCollect() == OperationResult.Ok;
        }
    }
}
