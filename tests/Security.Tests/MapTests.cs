using System.Collections.Generic;
using A;
using GameLogic.Base;
using GameLogic.GameProgress;
using GameLogic.Map;
using Support;
using Xunit;

namespace Security.Tests
{
    // The campaign map: its levels are named by province and index and numbered in map order, and
    // an item names the provinces whose battles give it more often.
    public class MapTests
    {
        // A province with its levels at the end of the map's level list; its battles give an item
        // more often.
        private static void Province(HII map, string id, int levels, string boostedItem)
        {
            map.Provinces.Add(id, new YII
            {
                Id = id, CraftingRarityWeights = new List<int> { 1, 0, 0, 0 }, AscensionRarityWeights = new List<int> { 0, 0, 0, 0 },
                IncreasedProbabilityItems = new List<SII> { new SII { Id = boostedItem, Weight = 2500 } }
            });
            for (int i = 0; i < levels; i++)
            {
                map.Levels.Add(new RII { ProvinceId = id });
            }
        }

        private static HII Map()
        {
            return new HII { Provinces = new IndexedDictionary<string, YII>(), Levels = new List<RII>() };
        }

        [Fact]
        public void LevelsAreNumberedInMapOrderAndItemsNameTheirProvinces()
        {
            var config = new XNF { Inventory = new DFI { Items = new IndexedDictionary<string, NFI>() } };
            config.Inventory.Items.Add("plate", new ItemCraftingItemConfig { Id = "plate", Rarity = 1, FirstProvince = 1, ProvinceRewardWeight = 40 });
            config.Inventory.Items.Add("gem", new ItemCraftingItemConfig { Id = "gem", Rarity = 1, FirstProvince = 2, ProvinceRewardWeight = 40 });
            var map = Map();
            Province(map, "north", 2, "plate");
            Province(map, "south", 3, "gem");
            Province(map, "east", 1, "plate");
            map.KA(config);

            Assert.Equal(6, map.Levels.Count);
            RII level = map.IA(new LevelId("south", 1));
            Assert.Same(map.Levels[3], level);
            Assert.Equal(3, level.Z);
            Assert.Equal(new LevelId("south", 1), level.I);
            Assert.Equal(new LevelId("east", 0), map.Levels[5].I);

            Assert.Equal(new List<int> { 1, 3 }, map.JA("plate"));
            Assert.Null(map.JA("nothing"));
            Assert.Throws<CNF>(() => map.FA("west"));
            // An item drops from its first province on, 2.5 times as often where it is boosted.
            Assert.Equal(100, Assert.Single(map.FA("north").JA(1)).Weight);
            Assert.Equal(new List<int> { 40, 100 }, map.FA("south").JA(1).ConvertAll(item => item.Weight));
        }

        [Fact]
        public void ALockedLevelStaysLockedUntilTheLevelBeforeIsWonAndTheNextProvinceOpensAfterTheLast()
        {
            var stronghold = new MPF
            {
                Id = "stronghold", SlotType = BuildingSlotType.Stronghold, MaxLevel = 1,
                UpgradeCosts = new List<MDF> { new MDF() }, UpgradeTimes = new List<int> { 60 }, UpgradeSkipCosts = new List<int> { 0 }
            };
            var baseConfig = new VPF
            {
                InitialFoodStorageCapacity = 100, InitialIronStorageCapacity = 100, InitialRecruitStorageCapacity = 100,
                Buildings = new Dictionary<string, MPF> { { "stronghold", stronghold } },
                Slots = new Dictionary<string, FZF> { { "stronghold", new FZF { Id = "stronghold", Type = BuildingSlotType.Stronghold } } }
            };
            XNF config = TestGame.Config(baseConfig, TestGame.Shop(new IndexedDictionary<string, OCI>()), 0);
            config.Map = Map();
            Province(config.Map, "north", 3, "plate");
            Province(config.Map, "south", 1, "plate");
            config.Map.Levels[2].OutpostTeamPower = 100;
            config.Inventory.Items.Add("plate", new ItemCraftingItemConfig { Id = "plate", Rarity = 1, FirstProvince = 1, ProvinceRewardWeight = 1 });
            config.Map.KA(config);
            var game = new HNF(config, 1000L, UUF.FA(3));
            var third = new LevelId("north", 2);

            // A battle on a locked level is refused; winning a level that is not the current one
            // unlocks nothing.
            Assert.False(game.BA.IA(third));
            Assert.Throws<CNF>(() => game.EI(new LVF { LevelId = third, TeamId = 0 }));
            game.QI(new LevelId("north", 1));
            Assert.False(game.BA.IA(new LevelId("north", 1)));

            game.QI(new LevelId("north", 0));
            Assert.True(game.BA.IA(new LevelId("north", 1)));
            Assert.False(game.BA.IA(third));

            // The map shows the provinces up to the current one. Taking the last level, an
            // outpost, holds it and opens the next province.
            game.QI(new LevelId("north", 1));
            Assert.True(game.BA.JA("north"));
            Assert.False(game.BA.JA("south"));
            game.OI();
            game.RI(third);
            Assert.True(game.BA.EA(third));
            Assert.Equal(1, game.BA.CA);
            Assert.True(game.BA.JA("south"));
            Assert.Equal(new LevelId("south", 0), game.BA.CurrentLevelId);
            Assert.Contains(game.OI(), e => e is OnLevelCompleted completed && completed.LevelId == third);
        }
    }
}
