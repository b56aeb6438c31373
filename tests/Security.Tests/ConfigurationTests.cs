using System.Collections.Generic;
using A;
using GameLogic.Items;
using GameLogic.Shop;
using Support;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The game's configuration comes as JSON from the server: item definitions pick their class
    // by their itemType tag, levels list their rewards, and the client keeps the last config it got
    // in PlayerPrefs under a versioned key.
    [Collection("HostLoop")]
    public class ConfigurationTests
    {
        private const string Inventory =
            "{\"items\":[" +
            "{\"id\":\"item_plate\",\"itemType\":\"ItemCrafting\",\"rarity\":2,\"firstProvince\":3,\"provinceRewardWeight\":5}," +
            "{\"id\":\"lottery_token\",\"itemType\":\"LotteryToken\",\"notAllowedAsLoot\":true}]}";

        private const string Levels =
            "{\"xpLevels\":[" +
            "{\"level\":1,\"requiredXp\":0,\"maximumPveEnergy\":30,\"maximumTeamCost\":10,\"heroRosterCap\":20,\"gemReward\":0,\"itemsReward\":[]}," +
            "{\"level\":2,\"requiredXp\":100,\"maximumPveEnergy\":32,\"maximumTeamCost\":12,\"heroRosterCap\":22,\"gemReward\":5," +
            "\"itemsReward\":[{\"itemId\":\"lottery_token\",\"amount\":1}]}]}";

        private static T Load<T>(string json)
        {
            return JOF.UA<T>(new NXF(json, -2, false, false));
        }

        [Fact]
        public void ConfigurationLoadsFromItsJson()
        {
            DFI inventory = Load<DFI>(Inventory);
            ProgressionConfig progression = Load<ProgressionConfig>(Levels);

            Assert.IsType<ItemCraftingItemConfig>(inventory.Items["item_plate"]);
            Assert.IsType<LotteryItemConfig>(inventory.Items["lottery_token"]);
            Assert.Equal(3, inventory.CA("item_plate"));
            Assert.Equal(0, inventory.CA("lottery_token"));
            Assert.Equal(22, progression.XpLevels[1].HeroRosterCap);
            Assert.Equal("lottery_token", progression.XpLevels[1].ItemsReward[0].ItemId);
            progression.Validate(new XNF { Inventory = inventory });
        }

        [Fact]
        public void LootListsFilterByTypeRarityAndLootFlag()
        {
            DFI inventory = Load<DFI>(Inventory);

            Assert.Single(inventory.EA(ItemType.LotteryToken, 0, false));
            Assert.Empty(inventory.EA(ItemType.LotteryToken, 0, true));
            Assert.Single(inventory.EA(ItemType.ItemCrafting, 2, true));
            Assert.Empty(inventory.EA(ItemType.ItemCrafting, 1, true));
        }

        [Fact]
        public void MissingMandatoryFieldsAndUnknownRewardItemsAreRefused()
        {
            DFI inventory = Load<DFI>(Inventory);
            ProgressionConfig progression = Load<ProgressionConfig>(Levels.Replace("lottery_token", "no_such_item"));

            Assert.Throws<CNF>(() => progression.Validate(new XNF { Inventory = inventory }));
            Assert.ThrowsAny<System.Exception>(() => Load<ProgressionConfig>("{\"xpLevels\":[{\"level\":1}]}"));
        }

        [Fact]
        public void ConfigWithWrongItemsOrBattleReferencesIsRefused()
        {
            XNF config = TestGame.Config(new VPF { Buildings = new Dictionary<string, MPF> { { "stronghold", new MPF { Id = "stronghold", MaxLevel = 1 } } } },
                TestGame.Shop(new IndexedDictionary<string, OCI>()), 0);
            config.Inventory = Load<DFI>(Inventory);
            config.Inventory.Validate(config);

            // Item ids carry their type's prefix, battle items name known status effects, refills
            // refill an energy.
            foreach (NFI item in new NFI[]
            {
                new HeroCraftingItemConfig { Id = "item_feather" },
                new BFI { Id = "battle_potion", StatusEffects = new List<string> { "burn" } },
                new KII { Id = "refill_food", TypeOfRefill = RefillType.Food }
            })
            {
                Assert.Throws<CNF>(() => item.Validate(config));
            }

            // A level's boss formation must exist, and there is one reroll cost per stronghold level.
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
