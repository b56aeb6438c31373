using System.Collections.Generic;
using A;
using GameLogic;
using GameLogic.Base;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Missions;
using Support;
using Xunit;

namespace Security.Tests
{
    // The base: a building is paid for when its construction or upgrade starts and reaches its
    // next level when the timer ends; a producer makes its resource by the hour and gives only
    // what storage can hold.
    public class BaseTests
    {
        private static List<int> Repeat(int value, int count)
        {
            var list = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list.Add(value);
            }
            return list;
        }

        // The stronghold takes 60 s a level and costs nothing; the mine costs 100 food to build and
        // 50 iron to upgrade, takes 600 s, makes 3600 iron an hour and holds 1000.
        private static XNF Config()
        {
            var stronghold = new MPF
            {
                Id = "stronghold", SlotType = BuildingSlotType.Stronghold, MaxLevel = 3,
                UpgradeCosts = new List<MDF> { new MDF(), new MDF(), new MDF() },
                UpgradeTimes = Repeat(60, 3), UpgradeSkipCosts = Repeat(0, 3), BuildingsPerStrongholdLevel = Repeat(1, 3)
            };
            var mine = new MPF
            {
                Id = "mine", SlotType = BuildingSlotType.SmallA, MaxLevel = 3,
                UpgradeCosts = new List<MDF> { new MDF { Food = 100 }, new MDF { Iron = 50 }, new MDF { Iron = 80 } },
                UpgradeTimes = Repeat(600, 3), UpgradeSkipCosts = Repeat(5, 3), BuildingsPerStrongholdLevel = Repeat(1, 3),
                ProductionType = ResourceType.Iron, ProductionSpeeds = Repeat(3600, 3), ProductionCapacities = Repeat(1000, 3)
            };
            var baseConfig = new VPF
            {
                InitialFoodAmount = 1000, InitialIronAmount = 0,
                InitialFoodStorageCapacity = 5000, InitialIronStorageCapacity = 400, InitialRecruitStorageCapacity = 100,
                Buildings = new Dictionary<string, MPF> { { "stronghold", stronghold }, { "mine", mine } },
                Slots = new Dictionary<string, FZF>
                {
                    { "stronghold", new FZF { Id = "stronghold", Type = BuildingSlotType.Stronghold } },
                    { "a1", new FZF { Id = "a1", Type = BuildingSlotType.SmallA } },
                    { "a2", new FZF { Id = "a2", Type = BuildingSlotType.SmallA } }
                }
            };
            return TestGame.Config(baseConfig, TestGame.Shop(new IndexedDictionary<string, OCI>()), 0);
        }

        // A new game whose stronghold has finished its first level at time 1060.
        private static HNF NewGame()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(3));
            game.WI(1060L);
            return game;
        }

        [Fact]
        public void AnUpgradeTakesItsCostAndFinishesOnTime()
        {
            HNF game = NewGame();
            Assert.Equal(1, game.VA.CA.Level);

            game.EI(new GZF { ConfigId = "mine", Slot = "a1" });
            HZF mine = game.VA.WA("a1", true);
            Assert.Equal(900, game.Food);
            Assert.True(mine.QA);

            game.WI(1659L);
            Assert.Equal(0, mine.Level);
            game.WI(1660L);
            Assert.Equal(1, mine.Level);
            Assert.False(mine.QA);

            // Level 2 needs a level 2 stronghold first, whatever the player holds.
            Assert.Equal(OperationResult.NeedsStrongholdUpgrade, mine.BA());
        }

        [Fact]
        public void ProductionAccumulatesAndIsCollectedUpToStorage()
        {
            HNF game = NewGame();
            // Until the onboarding's collect step is done a producer shows a fixed amount ready.
            game.TutorialsState.OnboardingTutorialState.QA();
            game.EI(new GZF { ConfigId = "mine", Slot = "a1" });
            game.WI(1660L);

            // 300 s at 3600 an hour make 300 iron; all of it fits.
            game.WI(1960L);
            Assert.Equal(OperationResult.Ok, game.EI(new WZF { Slot = "a1" }));
            Assert.Equal(300, game.Iron);

            // Much later the mine is full at 1000, but storage takes only 100 more; the rest stays.
            game.WI(9000L);
            Assert.Equal(OperationResult.OutOfStorage, game.EI(new WZF { Slot = "a1" }));
            Assert.Equal(400, game.Iron);
            Assert.Equal(900, game.VA.WA("a1", true).JF());
        }

        [Fact]
        public void BuildingLimitsAndTheConstructionQueueRefuse()
        {
            HNF game = NewGame();
            game.EI(new GZF { ConfigId = "mine", Slot = "a1" });

            // One mine per stronghold level 1, one construction at a time, and no second building
            // on a taken slot.
            Assert.Equal(OperationResult.NeedsStrongholdUpgrade, game.VA.JA("mine", "a2"));
            Assert.Equal(OperationResult.SlotTaken, game.VA.JA("mine", "a1"));
            Assert.Equal(OperationResult.OtherConstructionOngoing, game.VA.CA.BA());
        }
    }

    // The smallest config a whole game state starts from: every section present, empty where the
    // test does not need it.
    internal static class TestGame
    {
        private static UCI Rotation()
        {
            return new UCI { ProductId = "none", Duration = 3600, LimitPerCycle = 1 };
        }

        // A troop whose four stats stay at the no-troop value.
        internal static PMF Troop(string id, ElementType element, int rarity = 1)
        {
            return new PMF
            {
                Id = id, Element = element, Rarity = rarity,
                FirstTroopStat = TroopStat.HealthMultiplier, FirstBaseStatValuePerMil = 1000, FirstMaxStatValuePerMil = 1000,
                SecondTroopStat = TroopStat.AttackMultiplier, SecondBaseStatValuePerMil = 1000, SecondMaxStatValuePerMil = 1000,
                ThirdTroopStat = TroopStat.DefenseMultiplier, ThirdBaseStatValuePerMil = 1000, ThirdMaxStatValuePerMil = 1000,
                FourthTroopStat = TroopStat.ManaBonus, FourthBaseStatValuePerMil = 1000, FourthMaxStatValuePerMil = 1000
            };
        }

        internal static GCI Shop(IndexedDictionary<string, OCI> products)
        {
            return new GCI
            {
                Products = products, FoodPerGem = 10, IronPerGem = 10,
                Slot1Rotation = new List<UCI> { Rotation() }, Slot2Rotation = new List<UCI> { Rotation() }, Slot3Rotation = new List<UCI> { Rotation() },
                Lottery = new WCI { FeaturedRotation = new List<UCI> { Rotation() }, HeroLotteryProductId = "", TroopLotteryProductId = "", MagicLotteryProductId = "" },
                RecurringOffers = new TCI(), HeroGemValues = new List<int>(), TroopGemValues = new List<int>()
            };
        }

        private static YCI Loot()
        {
            return new YCI
            {
                CraftingRarityWeights = new List<int>(), AscensionRarityWeights = new List<int>(), BattleItemRarityWeights = new List<int>(),
                GemRewardWeights = new List<int>(), TokenRewardWeights = new List<int>(), RefillItemWeights = new List<int>(),
                TrainerHeroReward = new WeightedDrawConfig { Weights = new List<int>() }
            };
        }

        internal static XNF Config(VPF baseConfig, GCI shop, int gems)
        {
            var battle = new DZF
            {
                Heroes = new IndexedDictionary<string, WMF>(),
                CharacterSpecials = new IndexedDictionary<string, JMF>(),
                Troops = new IndexedDictionary<string, PMF>(),
                Enemies = new IndexedDictionary<string, RMF>(),
                StatusEffects = new IndexedDictionary<string, OAI>(),
                WaveFormations = new IndexedDictionary<string, VBF>(),
                HeroPowerBonusPerRarity = new List<int> { 0 },
                FastMaxMana = 100,
                Backgrounds = new List<string> { "field" }, PvpBackgroundId = "field", TitanBackgroundId = "field",
                PvpRerollCosts = new List<MDF>()
            };
            // A raid opponent reroll costs 10 food at every stronghold level.
            for (int level = 0; level < baseConfig.Buildings["stronghold"].MaxLevel; level++)
            {
                battle.PvpRerollCosts.Add(new MDF { Food = 10 });
            }
            // The five heroes a new game starts with, and their special.
            foreach (string id in new[] { "forest_woodsman", "nordic_warrior", "nomad_scout", "cultist_female_poisoner", "oriental_brawler" })
            {
                battle.Heroes.Add(id, new WMF { Id = id, Element = ElementType.Red, Rarity = 1, ManaSpeed = ManaSpeedType.Fast, SpecialId = "none" });
            }
            battle.Troops.Add("red_troop", Troop("red_troop", ElementType.Red));
            battle.CharacterSpecials.Add("none", new JMF { Id = "none" });
            // The titan an alliance hunts.
            battle.Enemies.Add("titan", new RMF { Id = "titan", Type = EnemyType.Titan, Element = ElementType.Red });
            battle.WaveFormations.Add("one", new VBF { Id = "one", EnemyPositions = new List<BBF> { new BBF { SizeInColumns = 1, LeftPositionPerMil = 1000, BottomPositionPerMil = 1000 } } });
            var province = new YII
            {
                Id = "p1", CraftingRarityWeights = new List<int> { 0, 0, 0, 0 }, AscensionRarityWeights = new List<int> { 0, 0, 0, 0 },
                HeroRewardWeights = new List<int>(), RewardHeroes = new List<SII>(), TrainerHeroReward = new WeightedDrawConfig { Weights = new List<int>() },
                TroopRewardWeights = new List<int>(), IncreasedProbabilityItems = new List<SII>()
            };
            var map = new HII
            {
                Provinces = new IndexedDictionary<string, YII>(),
                Levels = new List<RII> { new RII { ProvinceId = "p1", CommonFormationIds = new List<string>(), BossFormationId = "one", CommonEnemyIds = new List<string>(), BossEnemyDefinitions = new List<HMF>(), BattlegroundId = "field" } }
            };
            map.Provinces.Add("p1", province);
            baseConfig.MaxPvpEnergy = 5;
            baseConfig.VideoAdsLoot = Loot();
            var config = new XNF
            {
                InitialGemAmount = gems,
                Battle = battle,
                Base = baseConfig,
                Shop = shop,
                Map = map,
                Progression = new ProgressionConfig
                {
                    XpLevels = new List<IEI> { new IEI { Level = 1, MaximumPveEnergy = 30, MaximumTeamCost = 12, HeroRosterCap = 20, ItemsReward = new List<JEI>() } }
                },
                Profile = new BJI { RenameCost = new MDF(), FreeRenames = 1, MaxBlockedPlayers = 10 },
                Inventory = new DFI { Items = new IndexedDictionary<string, NFI>() },
                Forge = new DAI { Recipes = new List<NAI>() },
                TrainingCamp = new PRI { Recipes = new IndexedDictionary<string, ZRI>() },
                Barracks = new QPF { MaxTroopLevels = new List<DPF> { new DPF { MaxLevels = new List<int> { 3 } } } },
                Missions = new HJI
                {
                    MissionTracks = new IndexedDictionary<string, MissionTrackConfig>(), WantedMissions = new IndexedDictionary<string, YJI>(),
                    WantedMissionLootTiers = new List<YCI>(), SkipsResourceConfig = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 }, MaxSkips = 1
                },
                PveEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 600 },
                PvpEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 600 },
                VideoAds = new TimedResourceConfig { ProductionSecondsPerUnit = 600 },
                Alliance = new GPF { MaxMembers = 50, MaxAllianceEnergy = 10, AllianceEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 600 }, TitanLootTiers = new List<YCI>() },
                // Rarity 1 has one ascension level; a hero there costs 2 in a team.
                CharacterLevelUp = new AMF
                {
                    AscensionsByRarity = new List<List<IMF>> { new List<IMF> { new IMF { MaxLevel = 1, TeamCost = 2, XpToNextLevel = new List<int>(), FoodPerSacrifice = new List<int>(), SacrificeXp = new List<int>() } } },
                    TrainerXpByRarity = new List<int>()
                },
                TroopLevelUp = new KKI { LevelUpParametersPerRarity = new List<AKI> { new AKI { MaxLevel = 1 } } },
                HeroAscension = new HeroAscensionConfig { Recipes = new List<HeroAscensionRecipe>() },
                Events = new FNF { Definitions = new List<INF>() },
                Quests = new GEI { QuestLines = new IndexedDictionary<string, YEI>(), LootTiers = new List<YCI>() },
                Facebook = new JNF(),
                Chat = new XNF.ChatSettings()
            };
            // One wanted mission for each goal the HUD's wanted panel shows.
            foreach (MissionGoal goal in new[] { MissionGoal.KillTitans, MissionGoal.KillPvpEnemies, MissionGoal.KillPveEnemies })
            {
                config.Missions.WantedMissions.Add(goal.ToString(), new YJI { Mission = new MissionDefinition { Id = goal.ToString(), Icon = "", Goal = goal, GoalAmount = 10 } });
            }
            config.HeroAscension.Initialize(config);
            map.KA(config);
            battle.JA(config);
            return config;
        }
    }
}
