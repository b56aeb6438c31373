using System.Collections.Generic;
using A;
using GameLogic.Base;
using GameLogic.Map;
using Support;
using Xunit;

namespace Security.Tests
{
    // The campaign map: its levels are named by province and index and numbered in map order, and
    // an item names the provinces whose battles can give it.
    public class MapTests
    {
        private static YII Province(string id, int levels, string craftingItem)
        {
            var province = new YII
            {
                Id = id, Levels = new List<RII>(),
                CraftingRewardsByRarity = new List<List<SII>> { new List<SII> { new SII { Id = craftingItem, Weight = 1 } } },
                AscensionRewardsByRarity = new List<List<SII>>()
            };
            for (int i = 0; i < levels; i++)
            {
                province.Levels.Add(new RII());
            }
            return province;
        }

        [Fact]
        public void LevelsAreNumberedInMapOrderAndItemsNameTheirProvinces()
        {
            var map = new HII { Provinces = new IndexedDictionary<string, YII>() };
            map.Provinces.Add("north", Province("north", 2, "plate"));
            map.Provinces.Add("south", Province("south", 3, "gem"));
            map.Provinces.Add("east", Province("east", 1, "plate"));
            map.KA(null);

            Assert.Equal(6, map.Levels.Count);
            RII level = map.IA(new LevelId("south", 1));
            Assert.Same(map.Levels[3], level);
            Assert.Equal(3, level.Z);
            Assert.Equal(new LevelId("south", 1), level.I);
            Assert.Equal(new LevelId("east", 0), map.Levels[5].I);

            Assert.Equal(new List<int> { 1, 3 }, map.JA("plate"));
            Assert.Null(map.JA("nothing"));
            Assert.Throws<CNF>(() => map.FA("west"));
        }

        [Fact]
        public void ALockedLevelStaysLockedUntilTheLevelBeforeIsWon()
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
            config.Map = new HII { Provinces = new IndexedDictionary<string, YII>() };
            config.Map.Provinces.Add("north", Province("north", 3, "plate"));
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
        }
    }
}
