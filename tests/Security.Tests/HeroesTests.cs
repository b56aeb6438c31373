using System.Collections.Generic;
using A;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Forge;
using Xunit;

namespace Security.Tests
{
    // Heroes, troops and teams: levelling and ascending pay what the tables ask and change the owned
    // hero or troop; a step the rules forbid is refused and changes nothing.
    public class HeroesTests
    {
        private static readonly string[] Starters =
            { "forest_woodsman", "nordic_warrior", "nomad_scout", "cultist_female_poisoner", "oriental_brawler" };

        // In the shipped configuration a rarity 1 hero costs 2 in a team, 100 XP a level, 50 food a
        // sacrifice and gives 150 XP when sacrificed; its ascension to 2, the last, costs 500 food.
        private static HNF NewGame()
        {
            return new HNF(GameServerTests.Config().Config.Logic, 1000L, UUF.FA(5));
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
            HeroDefinition levelled = game.AF.YA(hero);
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

            HeroDefinition ascended = game.AF.YA(hero);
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
            MPF barracksConfig = game.Config.Base.Buildings["barracks"];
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
        // at the last level; the troop's power counts those levels. A shipped troop gains 60 per
        // mil of health and 30 of attack over its ten levels.
        [Fact]
        public void TroopLevelsSpreadOverItsStats()
        {
            XNF config = GameServerTests.Config().Config.Logic;
            TroopConfiguration troop = config.Battle.Troops["red_troop"];
            TroopLevelConfiguration levels = config.TroopLevelUp;

            TroopStatsSet level4 = troop.KA(4, levels, false);
            Assert.Equal(1020, level4.JA(TroopStat.HealthMultiplier));
            Assert.Equal(1010, level4.JA(TroopStat.AttackMultiplier));
            Assert.Equal(3, level4.KA(config.Battle));
            TroopStatsSet last = troop.KA(10, levels, true);
            Assert.Equal(1060, last.JA(TroopStat.HealthMultiplier));
            Assert.Equal(1030, last.JA(TroopStat.AttackMultiplier));
            Assert.Equal(1000, last.JA(TroopStat.HealingBonus));
        }

        [Fact]
        public void TeamEditKeepsCostDefenceAndUniqueHeroRules()
        {
            HNF game = NewGame();
            List<QMF> teams = game.AF.Teams;
            // The starting team holds five heroes of cost 2, above a cap of 9.
            game.Config.Progression.XpLevels[0].MaximumTeamCost = 9;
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
            Assert.Equal(8, game.AF.XA(smaller));

            // The same hero twice in one team breaks the rules and is not applied.
            QMF twice = QMF.CreateEmpty();
            twice.TeamMembers[0].OwnedHeroId = StarterId(game, 0);
            twice.TeamMembers[1].OwnedHeroId = StarterId(game, 0);
            Assert.Throws<CNF>(() => game.EI(new BVF { Teams = new List<QMF> { twice }, DefenseTeamId = 0 }));
            Assert.Same(edit, game.AF.Teams);
        }

        // A game whose slot holds the finished building, built at once after the stronghold.
        private static HNF GameWith(string buildingId, string slot)
        {
            HNF game = NewGame();
            game.WI(1060L);
            game.EI(new CreateBuildingOperation { ConfigId = buildingId, Slot = slot });
            game.WI(1120L);
            return game;
        }

        [Fact]
        public void TheForgeCraftsAResearchedRecipeAndPaysForIt()
        {
            // The forge's first recipe: research for 100 food and 60 s, craft for 200 food and 120 s.
            HNF game = GameWith("forge", "area1_b1");
            var forge = (MAI)game.VA.WA("area1_b1", true);
            int food = game.Food;

            // Crafting needs the recipe researched first.
            Assert.Equal(OperationResult.InvalidForgeRecipeState, forge.SF("battle_healing_potion"));
            game.EI(new StartForgeResearchOperation { SlotId = "area1_b1", ItemId = "battle_healing_potion" });
            game.WI(1180L);
            game.EI(new FinishForgeResearchOperation { SlotId = "area1_b1" });
            game.EI(new StartForgeCraftingOperation { SlotId = "area1_b1", ItemId = "battle_healing_potion" });
            Assert.Equal(food - 300, game.Food);

            // The item is ready when the crafting time is over, and goes to the inventory.
            game.WI(1299L);
            Assert.Equal(OperationResult.InvalidForgeState, forge.TF());
            game.WI(1300L);
            game.EI(new CollectResourcesOperation { Slot = "area1_b1" });
            Assert.Equal(1, game.InventoryState.Z("battle_healing_potion"));
            Assert.Equal(ForgeAction.Idle, forge.Action);
        }

        [Fact]
        public void TheTrainingCampTrainsAHeroOfItsElementAndPaysForIt()
        {
            // The first recipe trains a hero of rarity 1 of any element for 200 food in 120 s.
            HNF game = GameWith("trainingCamp", "area1_a1");
            game.EI(new TrainingCampStartResearchOperation { SlotId = "area1_a1", RecipeId = "novice" });
            game.WI(1180L);
            game.EI(new TrainingCampCollectResearchOperation { SlotId = "area1_a1" });
            int food = game.Food;
            var before = new HashSet<string>(game.AF.OwnedIdToHeroDefinitions.Keys);

            game.EI(new TrainingCampStartTrainingOperation { SlotId = "area1_a1", RecipeId = "novice" });
            Assert.Equal(food - 200, game.Food);
            game.WI(1300L);
            game.EI(new CollectResourcesOperation { Slot = "area1_a1" });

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
