using System;
using System.Collections.Generic;
using System.IO;
using A;
using GameLogic.Battle;
using GameLogic.Items;
using GameLogic.Map;
using GameLogic.Shop;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The game's configuration comes as JSON from the server (the one that ships beside the stand-in
    // here): item definitions pick their class by their itemType tag, levels list their rewards, the
    // loaded config builds its derived tables, and the client keeps the last config it got in
    // PlayerPrefs under a versioned key.
    [Collection("HostLoop")]
    public class ConfigurationTests
    {
        private static readonly string Shipped = Path.Combine(AppContext.BaseDirectory, "config.json");

        [Fact]
        public void ConfigurationLoadsFromItsJsonAndBuildsItsTables()
        {
            XNF config = GameServerTests.Config().Config.Logic;

            Assert.IsType<ItemCraftingItemConfig>(config.Inventory.Items["item_cloth"]);
            Assert.IsType<LotteryItemConfig>(config.Inventory.Items["lottery_basic"]);
            Assert.Equal(1, config.Inventory.CA("item_cloth"));
            Assert.Equal("battle_healing_potion", config.Progression.XpLevels[1].ItemsReward[0].ItemId);
            config.Progression.Validate(config);
            // The troop of each element and the map's levels in map order are built as it loads,
            // so a new game starts on it with its team's power.
            Assert.Equal("red_troop", config.Battle.Z[ElementType.Red]);
            Assert.Equal(5, config.Battle.Z.Count);
            Assert.Equal(new LevelId("province_2", 0), config.Map.Levels[5].I);
            // Quests name their levels by their line, and a chest weighs its contents by rarity.
            Assert.Equal(new LevelId("quest_forest", 1), config.Quests.KA(new LevelId("quest_forest", 1)).Level.I);
            Assert.Equal(new List<int> { 3, 3 }, ((ChestProduct)config.Shop.Products["chest_some_items"]).CachedWeights);
            Assert.True(new HNF(config, 1000L, UUF.FA(1)).AF.DefenseTeamPower > 0);
        }

        [Fact]
        public void LootListsFilterByTypeRarityAndLootFlag()
        {
            Inventory inventory = GameServerTests.Config().Config.Logic.Inventory;

            Assert.Single(inventory.EA(ItemType.LotteryToken, 1, false));
            Assert.Empty(inventory.EA(ItemType.LotteryToken, 1, true));
            Assert.Single(inventory.EA(ItemType.ItemCrafting, 2, true));
            Assert.Empty(inventory.EA(ItemType.ItemCrafting, 3, true));
        }

        [Fact]
        public void MissingMandatoryFieldsAndUnknownRewardItemsAreRefused()
        {
            XNF config = GameServerTests.Config().Config.Logic;
            config.Progression.XpLevels[1].ItemsReward[0].ItemId = "no_such_item";
            Assert.Throws<CNF>(() => config.Progression.Validate(config));

            string missing = File.ReadAllText(Shipped).Replace("\"heroRosterCap\"", "\"rosterCap\"");
            Assert.ThrowsAny<Exception>(() => JOF.UA<DDF>(new NXF(missing, -2, false, true)));
        }

        // The checks a configuration runs as it is read: item ids carry their type's prefix, battle
        // items name known status effects, refills refill an energy, a level's boss formation
        // exists, and there is one reroll cost per stronghold level.
        [Fact]
        public void ConfigWithWrongItemsOrBattleReferencesIsRefused()
        {
            string unprefixed = File.ReadAllText(Shipped).Replace("\"hero_tome\"", "\"tome\"");
            Assert.Throws<CNF>(() => JOF.UA<DDF>(new NXF(unprefixed, -2, false, true)));

            XNF config = GameServerTests.Config().Config.Logic;
            foreach (ItemConfig item in new ItemConfig[]
            {
                new HeroCraftingItemConfig { Id = "item_feather" },
                new BattleItemConfig { Id = "battle_potion", StatusEffects = new List<string> { "frost" } },
                new RefillItemConfig { Id = "refill_food", TypeOfRefill = RefillType.Food }
            })
            {
                Assert.Throws<CNF>(() => item.Validate(config));
            }

            config.Map.Levels[0].BossFormationId = "none";
            Assert.Throws<CNF>(() => config.Battle.JA(config));
            config.Map.Levels[0].BossFormationId = "one";
            config.Battle.PvpRerollCosts.Add(new MDF());
            Assert.Throws<CNF>(() => config.Battle.JA(config));
        }

        [Fact]
        public void SavedConfigThatCannotBeReadIsDroppedForTheDefaults()
        {
            try
            {
                PlayerPrefs.SetString("config", "{\"v47a\":{\"configId\":5}}");
                ClientConfiguration configuration = ScriptableObject.CreateInstance<ClientConfiguration>();

                Assert.Null(configuration.Config);
                Assert.Equal(0, configuration.ConfigId);
                Assert.False(PlayerPrefs.HasKey("config"));

                // A config saved by another version is left alone but not used.
                PlayerPrefs.SetString("config", "{\"v46\":{\"configId\":5}}");
                configuration.Reload();
                Assert.Null(configuration.Config);
                Assert.True(PlayerPrefs.HasKey("config"));
            }
            finally
            {
                PlayerPrefs.DeleteKey("config");
            }
        }
    }
}
