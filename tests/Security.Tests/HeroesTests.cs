using System.Collections.Generic;
using A;
using GameLogic;
using GameLogic.Base;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Forge;
using Support;
using Xunit;

namespace Security.Tests
{
    // Heroes, troops and teams: levelling and ascending pay what the tables ask and change the owned
    // hero or troop; a step the rules forbid is refused and changes nothing.
    public class HeroesTests
    {
        private static readonly string[] Starters =
            { "forest_woodsman", "nordic_warrior", "nomad_scout", "cultist_female_poisoner", "oriental_brawler" };

        private static List<int> Repeat(int value, int count)
        {
            var list = new List<int>();
            for (int i = 0; i < count; i++)
            {
                list.Add(value);
            }
            return list;
        }

        // Every level costs 100 XP to leave, a sacrificed hero gives 150 XP and 50 food per sacrifice.
        private static IMF Table(int maxLevel)
        {
            return new IMF
            {
                MaxLevel = maxLevel, TeamCost = 3,
                XpToNextLevel = Repeat(100, maxLevel), FoodPerSacrifice = Repeat(50, maxLevel), SacrificeXp = Repeat(150, maxLevel)
            };
        }

        private static UCI Rotation()
        {
            return new UCI { ProductId = "none", Duration = 3600, LimitPerCycle = 1 };
        }

        private static XNF Config()
        {
            var battle = new DZF
            {
                Heroes = new IndexedDictionary<string, WMF>(),
                CharacterSpecials = new IndexedDictionary<string, JMF>(),
                Troops = new IndexedDictionary<string, PMF>(),
                Enemies = new IndexedDictionary<string, RMF>(),
                StatusEffects = new IndexedDictionary<string, OAI>(),
                WaveFormations = new IndexedDictionary<string, VBF>(),
                HeroPowerHealthWeightPerMil = 1000, HeroPowerAttackWeightPerMil = 1000, HeroPowerDefenseWeightPerMil = 1000,
                HeroPowerBonusPerRarity = new List<int> { 0 },
                TroopPowerBonusPerStatPerMil = 1000,
                FastMaxMana = 100,
                Backgrounds = new List<string> { "field" }, PvpBackgroundId = "field", TitanBackgroundId = "field",
                PvpRerollCosts = new List<MDF> { new MDF(), new MDF(), new MDF(), new MDF(), new MDF() }
            };
            foreach (string id in Starters)
            {
                battle.Heroes.Add(id, new WMF
                {
                    Id = id, Element = ElementType.Red, Rarity = 1, SpecialId = "strike", ManaSpeed = ManaSpeedType.Fast,
                    Health = 300, Attack = 60, Defense = 40, HealthPerLevel = 30, AttackPerLevel = 6, DefensePerLevel = 4
                });
            }
            battle.CharacterSpecials.Add("strike", new JMF { Id = "strike", MaxLevel = 5 });
            battle.Troops.Add("red_troop", TestGame.Troop("red_troop", ElementType.Red));
            battle.WaveFormations.Add("one", new VBF { Id = "one", EnemyPositions = new List<BBF>() });

            var stronghold = new MPF
            {
                Id = "stronghold", SlotType = BuildingSlotType.Stronghold, MaxLevel = 5,
                UpgradeCosts = new List<MDF> { new MDF(), new MDF(), new MDF(), new MDF(), new MDF() },
                UpgradeTimes = Repeat(60, 5), UpgradeSkipCosts = Repeat(0, 5)
            };
            var config = new XNF
            {
                Battle = battle,
                Profile = new BJI(),
                Progression = new ProgressionConfig
                {
                    XpLevels = new List<IEI> { new IEI { Level = 1, MaximumTeamCost = 12, HeroRosterCap = 20, ItemsReward = new List<JEI>() } }
                },
                Base = new VPF
                {
                    InitialFoodAmount = 1000, InitialFoodStorageCapacity = 100000,
                    InitialIronStorageCapacity = 100000, InitialRecruitStorageCapacity = 100000,
                    Buildings = new Dictionary<string, MPF> { { "stronghold", stronghold } },
                    Slots = new Dictionary<string, FZF> { { "stronghold", new FZF { Id = "stronghold", Type = BuildingSlotType.Stronghold } } }
                },
                Forge = new DAI { Recipes = new List<NAI>() },
                TrainingCamp = new PRI { Recipes = new IndexedDictionary<string, ZRI>() },
                Barracks = new QPF { MaxTroopLevels = new List<DPF> { new DPF { MaxLevels = new List<int> { 3 } } } },
                Shop = new GCI
                {
                    Products = new IndexedDictionary<string, OCI>(),
                    Slot1Rotation = new List<UCI> { Rotation() }, Slot2Rotation = new List<UCI> { Rotation() }, Slot3Rotation = new List<UCI> { Rotation() },
                    Lottery = new WCI { FeaturedRotation = new List<UCI> { Rotation() } },
                    RecurringOffers = new TCI()
                },
                CharacterLevelUp = new AMF
                {
                    AscensionsByRarity = new List<List<IMF>> { new List<IMF> { Table(10), Table(20) } },
                    TrainerXpByRarity = new List<int> { 500 }
                },
                TroopLevelUp = new KKI
                {
                    LevelUpParametersPerRarity = new List<AKI>
                    {
                        new AKI { MaxLevel = 10, BaseXpToLevelUp = 100, BaseFoodCost = 20, BaseSacrificeXp = 100 }
                    }
                },
                HeroAscension = new HeroAscensionConfig
                {
                    Recipes = new List<HeroAscensionRecipe>
                    {
                        new HeroAscensionRecipe
                        {
                            Rarity = 1, AscensionLevel = 2,
                            RedAscensionCost = new KNF { Food = 500 }, GreenAscensionCost = new KNF { Food = 500 }, BlueAscensionCost = new KNF { Food = 500 },
                            YellowAscensionCost = new KNF { Food = 500 }, PurpleAscensionCost = new KNF { Food = 500 }
                        }
                    }
                }
            };
            config.Missions = new HJI
            {
                MissionTracks = new IndexedDictionary<string, MissionTrackConfig>(),
                WantedMissions = new IndexedDictionary<string, YJI>(),
                SkipsResourceConfig = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 }
            };
            config.PveEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 };
            config.PvpEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 };
            config.VideoAds = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 };
            config.Alliance = new GPF { AllianceEnergy = new TimedResourceConfig { ProductionSecondsPerUnit = 3600 } };
            config.Map = new HII { Provinces = new IndexedDictionary<string, YII>(), Levels = new List<RII> { new RII { ProvinceId = "province_1", CommonEnemyIds = new List<string>(), CommonFormationIds = new List<string>(), BossFormationId = "one", BossEnemyDefinitions = new List<HMF>(), BattlegroundId = "field" } } };
            config.Map.Provinces.Add("province_1", new YII
            {
                Id = "province_1", CraftingRarityWeights = new List<int> { 0, 0, 0, 0 }, AscensionRarityWeights = new List<int> { 0, 0, 0, 0 },
                RewardHeroes = new List<SII>(), IncreasedProbabilityItems = new List<SII>()
            });
            config.Map.KA();
            battle.JA(config);
            config.HeroAscension.Initialize(config);
            return config;
        }

        private static HNF NewGame()
        {
            return new HNF(Config(), 1000L, UUF.FA(5));
        }

        private static string AddHero(HNF game, string heroId)
        {
            var before = new HashSet<string>(game.AF.OwnedIdToHeroDefinitions.Keys);
            game.HeroesState.VA(heroId);
            foreach (string key in game.AF.OwnedIdToHeroDefinitions.Keys)
            {
                if (!before.Contains(key))
                {
                    return key;
                }
            }
            return null;
        }

        private static string AddTroop(HNF game, string troopId)
        {
            var before = new HashSet<string>(game.AF.OwnedIdToTroopDefinitions.Keys);
            game.HeroesState.MA(troopId);
            foreach (string key in game.AF.OwnedIdToTroopDefinitions.Keys)
            {
                if (!before.Contains(key))
                {
                    return key;
                }
            }
            return null;
        }

        private static string StarterId(HNF game, int slot)
        {
            return game.AF.Teams[0].TeamMembers[slot].OwnedHeroId;
        }

        [Fact]
        public void HeroLevelsUpBySacrificingHeroesAndPaysFood()
        {
            HNF game = NewGame();
            // The five starters fill the first team; two more heroes are added to be sacrificed.
            string hero = StarterId(game, 0);
            string first = AddHero(game, "nomad_scout");
            string second = AddHero(game, "nordic_warrior");
            int food = game.Food;

            game.EI(new MVF { OwnedHeroIdToLevelUp = hero, OwnedHeroIdsToSacrifice = new List<string> { first, second } });

            // 2 x 150 XP buys three levels of 100; 2 x 50 food is paid.
            TMF levelled = game.AF.YA(hero);
            Assert.Equal(4, levelled.Level);
            Assert.Equal(0, levelled.Xp);
            Assert.Equal(food - 100, game.Food);
            Assert.False(game.AF.OwnedIdToHeroDefinitions.ContainsKey(first));
            Assert.False(game.AF.OwnedIdToHeroDefinitions.ContainsKey(second));
        }

        // The hero screen's favourite mark is an operation of the game state.
        [Fact]
        public void AHeroIsMarkedAndUnmarkedAsFavourite()
        {
            HNF game = NewGame();
            string hero = StarterId(game, 0);
            Assert.Equal(OperationResult.Ok, game.EI(new FBF { OwnedHeroId = hero, ChangeValue = true }));
            Assert.True(game.AF.HA(hero));
            game.EI(new FBF { OwnedHeroId = hero, ChangeValue = false });
            Assert.False(game.AF.HA(hero));
        }

        [Fact]
        public void LevelUpWithoutFoodIsRefusedAndSpareXpIsKept()
        {
            HNF game = NewGame();
            string hero = StarterId(game, 0);
            string sacrifice = AddHero(game, "nomad_scout");
            int food = game.Food;
            game.ZF(-food, false);
            Assert.Equal(OperationResult.NotEnoughFood, game.AF.WA(hero, new List<string> { sacrifice }));
            Assert.Equal(1, game.AF.YA(hero).Level);

            game.ZF(food, false);
            game.EI(new MVF { OwnedHeroIdToLevelUp = hero, OwnedHeroIdsToSacrifice = new List<string> { sacrifice } });
            // 150 XP: one level and 50 XP kept toward the next.
            Assert.Equal(2, game.AF.YA(hero).Level);
            Assert.Equal(50, game.AF.YA(hero).Xp);
        }

        [Fact]
        public void AscensionNeedsItsCostAndStopsAtTheLastAscension()
        {
            HNF game = NewGame();
            string hero = StarterId(game, 0);
            // 1000 food at the start; 600 is enough for one ascension of 500 but not for two.
            game.ZF(-400, false);
            Assert.Equal(OperationResult.Ok, game.AF.QA(hero));
            game.EI(new KBF { OwnedHeroIdToAscend = hero });

            TMF ascended = game.AF.YA(hero);
            Assert.Equal(2, ascended.AscensionLevel);
            Assert.Equal(2, ascended.SpecialLevel);
            Assert.Equal(100, game.Food);
            Assert.Equal(OperationResult.NotEnoughFood, game.AF.QA(StarterId(game, 1)));

            // Ascension 2 is the last one for rarity 1, so a further ascension is refused outright.
            game.ZF(1000, false);
            Assert.Throws<CNF>(() => game.AF.QA(hero));
        }

        [Fact]
        public void TroopLevelsUpInTheBarracksUpToTheBarracksCap()
        {
            HNF game = NewGame();
            string troop = AddTroop(game, "red_troop");
            string first = AddTroop(game, "red_troop");
            string second = AddTroop(game, "red_troop");
            string third = AddTroop(game, "red_troop");
            var barracksConfig = new MPF
            {
                Id = "barracks", SlotType = BuildingSlotType.Advanced, MaxLevel = 1,
                UpgradeCosts = new List<MDF> { new MDF() }, UpgradeTimes = Repeat(60, 1), UpgradeSkipCosts = Repeat(0, 1)
            };
            var barracks = new NPF(barracksConfig, "barracks");
            barracks.UA(game, barracksConfig);
            int food = game.Food;

            Assert.Equal(OperationResult.Ok, barracks.OA(troop, new List<string> { first, second }));
            barracks.NF(new ABF { OwnedTroopIdToLevelUp = troop, OwnedTroopIdsToSacrifice = new List<string> { first, second } });

            // 2 x 100 XP gives two levels; 2 x 20 food is paid; the barracks caps rarity 1 at level 3.
            Assert.Equal(3, game.AF.SA(troop).Level);
            Assert.Equal(food - 40, game.Food);
            Assert.False(game.AF.OwnedIdToTroopDefinitions.ContainsKey(first));
            Assert.Equal(OperationResult.BarracksLevelTooLow, barracks.OA(troop, new List<string> { third }));
        }

        // Each troop level adds 10 per mil to one stat, picked so that every stat reaches its max
        // at the last level; the troop's power counts those levels.
        [Fact]
        public void TroopLevelsSpreadOverItsStats()
        {
            PMF troop = new PMF
            {
                Id = "t", Rarity = 1,
                FirstTroopStat = TroopStat.HealthMultiplier, FirstBaseStatValuePerMil = 1000, FirstMaxStatValuePerMil = 1060,
                SecondTroopStat = TroopStat.AttackMultiplier, SecondBaseStatValuePerMil = 1000, SecondMaxStatValuePerMil = 1030,
                ThirdTroopStat = TroopStat.DefenseMultiplier, ThirdBaseStatValuePerMil = 1000, ThirdMaxStatValuePerMil = 1000,
                FourthTroopStat = TroopStat.CriticalIncrement
            };
            KKI levels = new KKI { LevelUpParametersPerRarity = new List<AKI> { new AKI { MaxLevel = 10 } } };

            MMF level4 = troop.KA(4, levels, false);
            Assert.Equal(1020, level4.JA(TroopStat.HealthMultiplier));
            Assert.Equal(1010, level4.JA(TroopStat.AttackMultiplier));
            Assert.Equal(3, level4.KA(new DZF { TroopPowerBonusPerStatPerMil = 1000 }));
            MMF last = troop.KA(10, levels, true);
            Assert.Equal(1060, last.JA(TroopStat.HealthMultiplier));
            Assert.Equal(1030, last.JA(TroopStat.AttackMultiplier));
            Assert.Equal(1000, last.JA(TroopStat.HealingBonus));
        }

        [Fact]
        public void TeamEditKeepsCostDefenceAndUniqueHeroRules()
        {
            HNF game = NewGame();
            List<QMF> teams = game.AF.Teams;
            // The starting team holds five heroes of cost 3, above the cap of 12.
            Assert.Equal(OperationResult.NotEnoughTeamCost, game.AF.GA(teams, 0));

            QMF smaller = QMF.CreateEmpty();
            for (int i = 0; i < 4; i++)
            {
                smaller.TeamMembers[i].OwnedHeroId = StarterId(game, i);
            }
            var edit = new List<QMF> { smaller, QMF.CreateEmpty(), QMF.CreateEmpty() };
            Assert.Equal(OperationResult.EmptyDefense, game.AF.GA(edit, 1));

            game.EI(new BVF { Teams = edit, DefenseTeamId = 0 });
            Assert.Same(edit, game.AF.Teams);
            Assert.Equal(0, game.AF.DefenseTeamId);
            Assert.Equal(12, game.AF.XA(smaller));

            // The same hero twice in one team breaks the rules and is not applied.
            QMF twice = QMF.CreateEmpty();
            twice.TeamMembers[0].OwnedHeroId = StarterId(game, 0);
            twice.TeamMembers[1].OwnedHeroId = StarterId(game, 0);
            Assert.Throws<CNF>(() => game.EI(new BVF { Teams = new List<QMF> { twice }, DefenseTeamId = 0 }));
            Assert.Same(edit, game.AF.Teams);
        }

        // The whole-game config with a free stronghold and a free building of that id for the
        // advanced slot (it starts at level 1 and builds to 2), 60 s a level.
        private static XNF BuildingConfig(string buildingId)
        {
            var baseConfig = new VPF
            {
                InitialFoodAmount = 1000, InitialFoodStorageCapacity = 5000, InitialIronStorageCapacity = 100, InitialRecruitStorageCapacity = 100,
                Buildings = new Dictionary<string, MPF>(),
                Slots = new Dictionary<string, FZF>
                {
                    { "stronghold", new FZF { Id = "stronghold", Type = BuildingSlotType.Stronghold } },
                    { "advanced", new FZF { Id = "advanced", Type = BuildingSlotType.Advanced } }
                }
            };
            baseConfig.Buildings.Add("stronghold", new MPF
            {
                Id = "stronghold", SlotType = BuildingSlotType.Stronghold, MaxLevel = 1,
                UpgradeCosts = new List<MDF> { new MDF() }, UpgradeTimes = Repeat(60, 1), UpgradeSkipCosts = Repeat(0, 1)
            });
            baseConfig.Buildings.Add(buildingId, new MPF
            {
                Id = buildingId, SlotType = BuildingSlotType.Advanced, MaxLevel = 2,
                UpgradeCosts = new List<MDF> { new MDF(), new MDF() }, UpgradeTimes = Repeat(60, 2), UpgradeSkipCosts = Repeat(0, 2)
            });
            return TestGame.Config(baseConfig, TestGame.Shop(new IndexedDictionary<string, OCI>()), 0);
        }

        // A game whose advanced slot holds the finished building.
        private static HNF GameWith(XNF config, string buildingId)
        {
            var game = new HNF(config, 1000L, UUF.FA(5));
            game.WI(1060L);
            game.EI(new GZF { ConfigId = buildingId, Slot = "advanced" });
            game.WI(1120L);
            return game;
        }

        [Fact]
        public void TheForgeCraftsAResearchedRecipeAndPaysForIt()
        {
            XNF config = BuildingConfig("forge");
            config.Inventory.Items.Add("item_sword", new ItemCraftingItemConfig { Id = "item_sword" });
            config.Forge.Recipes.Add(new NAI
            {
                ItemId = "item_sword", BuildingLevel = 1, ResearchCost = new MDF { Food = 100 }, ResearchTime = 60,
                CraftingCost = new KNF { Food = 200 }, CraftingTime = 120
            });
            config.Forge.Initialize(config);
            HNF game = GameWith(config, "forge");
            var forge = (MAI)game.VA.WA("advanced", true);
            int food = game.Food;

            // Crafting needs the recipe researched first.
            Assert.Equal(OperationResult.InvalidForgeRecipeState, forge.SF("item_sword"));
            game.EI(new StartForgeResearchOperation { SlotId = "advanced", ItemId = "item_sword" });
            game.WI(1180L);
            game.EI(new FinishForgeResearchOperation { SlotId = "advanced" });
            game.EI(new StartForgeCraftingOperation { SlotId = "advanced", ItemId = "item_sword" });
            Assert.Equal(food - 300, game.Food);

            // The item is ready when the crafting time is over, and goes to the inventory.
            game.WI(1299L);
            Assert.Equal(OperationResult.InvalidForgeState, forge.TF());
            game.WI(1300L);
            game.EI(new WZF { Slot = "advanced" });
            Assert.Equal(1, game.InventoryState.Z("item_sword"));
            Assert.Equal(ForgeAction.Idle, forge.Action);
        }

        [Fact]
        public void TheTrainingCampTrainsAHeroOfItsElementAndPaysForIt()
        {
            XNF config = BuildingConfig("trainingCamp");
            foreach (WMF hero in config.Battle.Heroes.Values)
            {
                hero.Rarity = 1;
            }
            config.TrainingCamp.Recipes.Add("red", new ZRI
            {
                Id = "red", Element = ElementType.Red, RarityWeights = new List<int> { 1, 0, 0, 0, 0 }, BuildingLevel = 1,
                ResearchCost = new MDF(), ResearchTime = 60, TrainingCost = new KNF { Food = 200 }, TrainingTime = 120
            });
            config.TrainingCamp.Initialize(config);
            HNF game = GameWith(config, "trainingCamp");
            game.EI(new URI { SlotId = "advanced", RecipeId = "red" });
            game.WI(1180L);
            game.EI(new ORI { SlotId = "advanced" });
            int food = game.Food;
            var before = new HashSet<string>(game.AF.OwnedIdToHeroDefinitions.Keys);

            game.EI(new XRI { SlotId = "advanced", RecipeId = "red" });
            Assert.Equal(food - 200, game.Food);
            game.WI(1300L);
            game.EI(new WZF { Slot = "advanced" });

            // One hero more, drawn from the recipe's element and rarity.
            Assert.Equal(before.Count + 1, game.AF.OwnedIdToHeroDefinitions.Count);
            foreach (string key in game.AF.OwnedIdToHeroDefinitions.Keys)
            {
                if (!before.Contains(key))
                {
                    Assert.Contains(game.AF.YA(key).Id, Starters);
                }
            }
        }
    }
}
