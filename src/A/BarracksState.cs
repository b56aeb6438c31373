/*
 * Handles barracks troop upgrades, where one owned troop gains levels by sacrificing 1 to 10 other
 * owned troops and paying food for each sacrifice. QPF and DPF hold the troop level cap for each
 * barracks level and rarity, both read as 1-based. NPF.OA validates an upgrade. NF calls OA again,
 * charges the food, sums the sacrifice XP through XA, removes the sacrificed troops and spends the
 * XP on levels. Levels stop at the lower of the rarity's MaxLevel and the barracks cap.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogicSupport.Json;
using JetBrains.Annotations;
using UnityEngine;
using Math = System.Math;

namespace A
{
    public sealed class QPF
    {
        [Json] public List<DPF> MaxTroopLevels;

        public void I(XNF configs)
        {
        }

        /// <summary>
        /// A barracks level below 1 allows troop level 1. Otherwise it indexes by level minus one
        /// and rarity minus one. Example: level 2 and rarity 3 read MaxTroopLevels[1].MaxLevels[2].
        /// A level or rarity past the lists throws ArgumentOutOfRangeException.
        /// </summary>
        public int Z(int level, int rarity)
        {
            if (level < 1)
            {
                return 1;
            }

            return MaxTroopLevels[level - 1].I(rarity);
        }
    }

    public sealed class DPF
    {
        [Json] public List<int> MaxLevels;

        public int I(int rarity)
        {
            return MaxLevels[rarity - 1];
        }
    }

    public sealed class NPF : BuildingState, PPF, HZF
    {
        public static int I;

        private QPF _barracksConfig;

        public NPF()
        {
        }

        public NPF(MPF config, string slot) : base(config, slot)
        {
        }

        public override BuildingType TypeOfBuilding
        {
            get { return BuildingType.Barracks; }
        }

        /// <summary>
        /// Caches the barracks config. OA and NF read _barracksConfig, so this must have run before
        /// either is called.
        /// </summary>
        protected override void UA()
        {
            _barracksConfig = IA.Config.Barracks;
        }

        /// <summary>
        /// Checks run in the order below and the first failure is returned. Ok means the troop is
        /// below both caps and the food covers every sacrifice.
        /// </summary>
        public OperationResult OA(string ownedTroopIdToLevelUp, ICollection<string> ownedTroopIdsToSacrifice)
        {
            if (!Active)
            {
                return OperationResult.BuildingInactive;
            }

            int count = ownedTroopIdsToSacrifice.Count;
            // The sacrifice collection must hold 1 to 10 ids. XUF.XA is then given those ids and
            // the owned-troop dictionary.
            XUF.GA(count > 0 && count <= 10, "BarracksState.cs:32");
            XUF.XA(ownedTroopIdsToSacrifice, IA.AF.OwnedIdToTroopDefinitions, "BarracksState.cs:33");
            TroopState troop = XUF.IA(ownedTroopIdToLevelUp, IA.AF.OwnedIdToTroopDefinitions).TroopDefinition;
            TroopConfiguration definition = XUF.IA(troop.Id, IA.Config.Battle.Troops);
            TroopLevelConfigurationPerRarity upgradeRarity = IA.Config.TroopLevelUp.I(definition.Rarity);

            if (troop.Level >= upgradeRarity.MaxLevel)
            {
                return OperationResult.MaxTroopLevelReached;
            }

            // The barracks cap comes from QPF.Z for this building's level and the troop's rarity.
            if (troop.Level >= _barracksConfig.Z(Level, definition.Rarity))
            {
                return OperationResult.BarracksLevelTooLow;
            }

            // The cost per sacrifice at the troop's current level is multiplied by the sacrifice
            // count. Example: 40 per sacrifice with 3 sacrifices needs 120 food.
            int foodCost = upgradeRarity.Z(troop.Level) * count;
            if (IA.Food < foodCost)
            {
                return OperationResult.NotEnoughFood;
            }

            return OperationResult.Ok;
        }

        public void NF(ABF operation)
        {
            string ownedTroopIdToLevelUp = operation.OwnedTroopIdToLevelUp;
            List<string> ownedTroopIdsToSacrifice = operation.OwnedTroopIdsToSacrifice;

            // OA must return Ok here, so the steps below assume the troop is under both caps and
            // food suffices.
            XUF.SA(OA(ownedTroopIdToLevelUp, ownedTroopIdsToSacrifice), OperationResult.Ok, "BarracksState.cs:61");
            TroopState troop = XUF.IA(ownedTroopIdToLevelUp, IA.AF.OwnedIdToTroopDefinitions).TroopDefinition;
            TroopConfiguration troopDefinition = XUF.IA(troop.Id, IA.Config.Battle.Troops);
            // This is the same food cost OA checked. Its negated value is passed to IA.ZF.
            TroopLevelConfigurationPerRarity troopConfigs = IA.Config.TroopLevelUp.I(troopDefinition.Rarity);int value = troopConfigs.Z(troop.Level) * ownedTroopIdsToSacrifice.Count;
            IA.ZF(-value, false);
            // XA runs before the removal loop, while the sacrificed ids are still in
            // OwnedIdToTroopDefinitions. The upgraded troop's existing Xp is added to the pool.
            int xp = troop.Xp + XA(ownedTroopIdsToSacrifice);
            int maxLevel = Math.Min(troopConfigs.MaxLevel, _barracksConfig.Z(Level, troopDefinition.Rarity));

            foreach (string ownedId in ownedTroopIdsToSacrifice)
            {
                TroopState sacrifice = XUF.IA(ownedId, IA.AF.OwnedIdToTroopDefinitions).TroopDefinition;
                IA.AF.OwnedIdToTroopDefinitions.Remove(ownedId);
                IA.XI(new TroopRemovedGEF(sacrifice));
            }

            // Spends the pool one level at a time. Example: at level 2 with a pool of 130 and a
            // cost of 80, the troop reaches level 3 with 50 left. If level 3 costs 120, Xp becomes
            // 50. At the cap, Xp is set to 0 and any leftover is dropped.
            while (xp >= 0)
            {
                if (troop.Level >= maxLevel)
                {
                    troop.Xp = 0;
                    break;
                }

                int needed = troopConfigs.I(troop.Level);
                if (xp >= needed)
                {
                    troop.Level++;
                    xp -= needed;
                }
                else
                {
                    troop.Xp = xp;
                    break;
                }
            }

            IA.HeroesState.IF();
        }

        /// <summary>
        /// Adds each troop's sacrifice value, which is KA of its rarity's level config at the
        /// troop's current level. Empty input gives 0.
        /// </summary>
        public int XA(IEnumerable<string> ownedIds)
        {
            int sacrificedXp = 0;

            foreach (string ownedId in ownedIds)
            {
                TroopState troop = IA.AF.SA(ownedId);
                TroopConfiguration definition = XUF.IA(troop.Id, IA.Config.Battle.Troops);
                TroopLevelConfigurationPerRarity upgradeRarity = IA.Config.TroopLevelUp.I(definition.Rarity);
                int sacrificeXp = upgradeRarity.KA(troop.Level);

                sacrificedXp += sacrificeXp;
            }

            return sacrificedXp;
        }
    }
}
