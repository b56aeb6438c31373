using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using GameUI.View.Battle;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    // The battle screen RBA as the screen stack opens it for a campaign level: the engine plays the
    // battle the screen started, and its end opens the results screen OAF.
    public class BattleScreenTests
    {
        // The starting heroes with stats and a special, a troop of each element, and the first
        // level: one wave of one weak enemy, with the province's loot.
        internal static DDF Config()
        {
            DDF config = GameServerTests.Config();
            DZF battle = config.Config.Logic.Battle;
            battle.CharacterSpecials.Add("strike", new JMF
            {
                Id = "strike", MaxLevel = 5, HealthEffect = HealthEffectType.Damage, TypeOfTarget = TargetType.Single,
                SideAffected = SideAffectedType.Enemies, TargetElement = ElementType.All, MultiplierPerMil = 1000, StatusEffects = new List<string>()
            });
            foreach (WMF hero in battle.Heroes.Values)
            {
                hero.SpecialId = "strike";
                hero.Rarity = 1;
                hero.Health = 300;
                hero.Attack = 60;
                hero.Defense = 40;
                hero.AccuracyPerMil = 1000;
            }
            battle.DamageAttackMultiplierPerMil = 1000;
            battle.DamageDefenseMultiplierPerMil = 500;
            battle.DamageDivisorForTroopsPerMil = 1000;
            battle.FinalVariableDamageMultiplierPerMil = 100;
            battle.MinimumDamage = 1;
            battle.Enemies.Add("rat", new RMF
            {
                Id = "rat", Element = ElementType.Green, Type = EnemyType.Normal, Rarity = 1, SizeInColumns = 1, TurnsToAttackPerMil = 2000,
                ManaSpeed = ManaSpeedType.Slow, Health = 1, Attack = 1, Defense = 1, AccuracyPerMil = 1000
            });
            foreach (ElementType element in new[] { ElementType.Green, ElementType.Blue, ElementType.Yellow, ElementType.Purple })
            {
                string id = element.ToString().ToLower() + "_troop";
                battle.Troops.Add(id, TestGame.Troop(id, element));
            }
            YII province = config.Config.Logic.Map.Provinces["p1"];
            province.CraftingRarityWeights = new List<int> { 1, 0, 0, 0 };
            province.AscensionRarityWeights = new List<int> { 1, 0, 0, 0 };
            province.RewardHeroes = new List<SII>();
            province.HeroRewardWeights = new List<int> { 1 };
            province.TroopRewardWeights = new List<int> { 1 };
            province.TrainerHeroReward = new WeightedDrawConfig { Weights = new List<int>() };
            // The province's battles give the items from the first province on.
            config.Config.Logic.Inventory.Items.Add("item_cloth", new ItemCraftingItemConfig { Id = "item_cloth", Rarity = 1, FirstProvince = 1, ProvinceRewardWeight = 1 });
            config.Config.Logic.Inventory.Items.Add("hero_feather", new HeroCraftingItemConfig { Id = "hero_feather", Rarity = 1, FirstProvince = 1, ProvinceRewardWeight = 1 });
            config.Config.Logic.Map.KA(config.Config.Logic);
            RII level = config.Config.Logic.Map.Levels[0];
            level.NumberOfWaves = 1;
            level.BossEnemyDefinitions.Add(new HMF { Id = "rat", Level = 1 });
            battle.JA(config.Config.Logic);
            return config;
        }

        // The battle screen the screen stack opens.
        internal static RBA Board(UXA screens)
        {
            return (RBA)typeof(UXA).GetField("XW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens);
        }

        // Each move is the one the engine offers, made as the board reports a finished swap;
        // the frames play the board's routines out.
        internal static EVF Play(RBA screen, int moves = 20)
        {
            var controller = (EVF)typeof(RBA).GetField("battleController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            for (int move = 0; move < moves && !controller.State.ME(); move++)
            {
                Assert.True(screen.GetMovedElements(out NUF from, out NUF to));
                screen.FinishedUpdatingUI(from, to);
                for (int frame = 0; frame < 40; frame++)
                {
                    HostLoop.RunFrame(0.25f);
                }
            }
            return controller;
        }

        [Fact]
        public void APveBattleWonOnTheBattleScreenOpensTheResultsScreen()
        {
            try
            {
                DDF config = Config();
                UXA screens = ScreenStackTests.LogIn(config);
                RBA screen = Board(screens);
                screens.IYF(new LevelId("p1", 0), 0);
                HostLoop.RunFrame(1f / 30f);
                Assert.Same(screen, screens.ZHF);

                EVF controller = Play(screen);
                Assert.True(controller.State.ME());
                Assert.Contains(controller.State.Heroes, hero => hero.GF);
                // The board's end routine ends the battle, which opens the results screen.
                for (int frame = 0; frame < 40; frame++)
                {
                    HostLoop.RunFrame(0.25f);
                }
                Assert.IsType<OAF>(screens.ZHF);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }
    }
}
