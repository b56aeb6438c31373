/*
 * Building definition read from JSON. It holds per-level upgrade costs, times and skip costs,
 * optional build limits per stronghold level, and optional storage and production tables. Upgrade
 * tables are read by a 0-based step, while storage and production are read by a 1-based building
 * level. Reads outside the data give null or 0. Validate requires each table that is in use to
 * have MaxLevel entries.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace A
{
    public sealed class MPF
    {
        [Json] public string Id;
        [Json] public BuildingSlotType SlotType;
        [Json] public int MaxLevel;
        [Json] public List<MDF> UpgradeCosts;
        [Json] public List<int> UpgradeTimes;
        [Json] public List<int> UpgradeSkipCosts;
        [Json(Optional = true)] public List<int> BuildingsPerStrongholdLevel;

        [Json(Optional = true)] public ResourceType StorageType;
        [Json(Optional = true)] public List<int> StorageCapacities;

        [Json(Optional = true)] public ResourceType ProductionType;
        [Json(Optional = true)] public List<int> ProductionSpeeds;
        [Json(Optional = true)] public List<int> ProductionCapacities;

        /// <summary>
        /// Marks an advanced config. BPF.NA limits such configs to one building, and BPF.UA checks
        /// them.
        /// </summary>
        public bool I
        {
            get { return SlotType == BuildingSlotType.Advanced; }
        }

        /// <summary>
        /// False only for the stronghold and watchtower slot types.
        /// </summary>
        public bool Z
        {
            get { return SlotType != BuildingSlotType.Stronghold && SlotType != BuildingSlotType.Watchtower; }
        }

#region public methods
        /// <summary>
        /// KA, AA and FA index by upgrade step from 0 and return null past the end of their list
        /// instead of throwing.
        /// </summary>
        public MDF KA(int level)
        {
            return level < UpgradeCosts.Count ? UpgradeCosts[level] : null;
        }

        public int? AA(int level)
        {
            return level < UpgradeTimes.Count ? UpgradeTimes[level] : (int?)null;
        }

        public int? FA(int level)
        {
            return level < UpgradeSkipCosts.Count ? UpgradeSkipCosts[level] : (int?)null;
        }

        /// <summary>
        /// Returns 0 when the type is None or doesn't match, the level is below 1, or the list is
        /// empty. The index is clamped to the last entry, so with 5 entries level 7 reads index 4.
        /// </summary>
        public int IA(ResourceType resourceType, int level)
        {
            if (StorageType == ResourceType.None || StorageType != resourceType || level < 1)
            {
                return 0;
            }

            if (StorageCapacities.Count == 0)
            {
                return 0;
            }

            int reverseIndex = Math.Min(StorageCapacities.Count - 1, level - 1);
            return StorageCapacities[reverseIndex];
        }

        /// <summary>
        /// Takes no resource type and only checks that ProductionType is set. It clamps the index
        /// the same way IA does.
        /// </summary>
        public int JA(int level)
        {
            if (ProductionType == ResourceType.None || ProductionSpeeds.Count == 0 || level < 1)
            {
                return 0;
            }

            int reverseIndex = Math.Min(ProductionSpeeds.Count - 1, level - 1);
            return ProductionSpeeds[reverseIndex];
        }

        public int EA(int level)
        {
            if (ProductionType == ResourceType.None || ProductionCapacities.Count == 0 || level < 1)
            {
                return 0;
            }

            int reverseIndex = Math.Min(ProductionCapacities.Count - 1, level - 1);
            return ProductionCapacities[reverseIndex];
        }
#endregion

        /// <summary>
        /// Throws CNF naming the building when a table's size differs from MaxLevel. Storage and
        /// production tables are required only when their type is not None.
        /// </summary>
        [VUF]
        private void Validate()
        {
            if (UpgradeCosts.Count != MaxLevel)
            {
                throw new CNF("Building " + Id + ": invalid UpgradePrices size");
            }

            if (UpgradeTimes.Count != MaxLevel)
            {
                throw new CNF("Building " + Id + ": invalid UpgradeTimes size");
            }

            if (UpgradeSkipCosts.Count != MaxLevel)
            {
                throw new CNF("Building " + Id + ": invalid SkipCosts size");
            }

            // This list is optional in JSON, so its size is only checked when present.
            if (BuildingsPerStrongholdLevel != null && BuildingsPerStrongholdLevel.Count != MaxLevel)
            {
                throw new CNF("Building " + Id + ": invalid BuildingsPerStrongholdLevel size");
            }

            if (StorageType != ResourceType.None)
            {
                if (StorageCapacities == null || StorageCapacities.Count != MaxLevel)
                {
                    throw new CNF("Building " + Id + ": invalid StorageCapacities size");
                }
            }

            if (ProductionType != ResourceType.None)
            {
                if (ProductionCapacities == null || ProductionCapacities.Count != MaxLevel)
                {
                    throw new CNF("Building " + Id + ": invalid ProductionCapacities size");
                }

                if (ProductionSpeeds == null || ProductionSpeeds.Count != MaxLevel)
                {
                    throw new CNF("Building " + Id + ": invalid ProductionSpeeds size");
                }
            }
        }
    }
}
