using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Map;
using GameUI.View.Battle;
using UnityEngine;
using Xunit;

namespace Security.Tests
{
    // The battle screen Battle as the screen stack opens it for a campaign level: the engine plays the
    // battle the screen started, and its end opens the results screen OAF.
    public class BattleScreenTests
    {
        // The shipped configuration, whose first level's enemy is too weak to last.
        internal static DDF Config()
        {
            DDF config = GameServerTests.Config();
            RMF scout = config.Config.Logic.Battle.Enemies["ratman_scout"];
            scout.Health = 1;
            scout.HealthPerLevel = 0;
            return config;
        }

        // The battle screen the screen stack opens.
        internal static Battle Board(UXA screens)
        {
            return (Battle)typeof(UXA).GetField("XW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens);
        }

        // Each move is the one the engine offers, made as the board reports a finished swap;
        // the frames play the board's routines out.
        internal static EVF Play(Battle screen, int moves = 20)
        {
            var controller = (EVF)typeof(Battle).GetField("battleController", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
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

        // With the fast heroes' specials ready from the start, a tap on the fifth hero's card casts
        // that hero's strike, which kills the level's only enemy.
        [Fact]
        public void ATapOnAHeroCardCastsThatHerosSpecial()
        {
            try
            {
                DDF config = Config();
                config.Config.Logic.Battle.FastMaxMana = 0;
                UXA screens = ScreenStackTests.LogIn(config);
                Battle screen = Board(screens);
                screens.IYF(new LevelId("province_1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                var controller = AllianceScreenTests.Field<EVF>(screen, "battleController");

                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[4]);
                PBF cast = Assert.IsType<PBF>(Assert.Single(AllianceScreenTests.Field<BattleState>(controller, "_battleData").I));
                Assert.Equal(4, cast.HeroIndex);
                Assert.True(controller.State.ME());
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // With the specials ready from the start, against three enemies in the first level, the
        // targeting tutorial points at an enemy; the player taps it, then the card
        // of the hero the tutorial names, whose special hits that enemy, and the tutorial is done.
        [Fact]
        public void TheTargetingTutorialAimsAChargedHerosSpecialAtTheEnemyThePlayerTaps()
        {
            try
            {
                DDF config = GameServerTests.Config();
                config.Config.Logic.Battle.FastMaxMana = 0;
                config.Config.Logic.Map.Levels[0].BossFormationId = "three";
                UXA screens = ScreenStackTests.LogIn(config);
                Battle screen = Board(screens);
                screens.IYF(new LevelId("province_1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                NWF overlay = AllianceScreenTests.Field<NWF>(screens, "LU");
                AllianceScreenTests.Tap(AllianceScreenTests.Field<CGA>(AllianceScreenTests.Field<PWF>(overlay, "ZDA"), "KA"));
                RectTransform pointed = Assert.Single(AllianceScreenTests.Field<RectTransform[]>(overlay, "targets"));
                ZKF enemy = board.BGI().Find(view => view.RectTransform == pointed);
                overlay.OnPointerClick(new UnityEngine.EventSystems.PointerEventData(null) { position = pointed.position });
                HostLoop.RunFrame(1f / 30f);

                int hero = AllianceScreenTests.Field<int>(board, "pointedHero");
                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[hero]);
                var controller = AllianceScreenTests.Field<EVF>(screen, "battleController");
                PBF cast = Assert.IsType<PBF>(Assert.Single(AllianceScreenTests.Field<BattleState>(controller, "_battleData").I));
                Assert.Equal((hero, enemy.EnemyInstance.Index), (cast.HeroIndex, cast.TargetIndex));
                Assert.True(enemy.EnemyInstance.CurrentHealth < enemy.EnemyInstance.MaxHealth);
                Assert.True(Object.FindObjectOfType<ALA>().RXF.PA.IA(GameLogic.Tutorials.SimpleTutorialType.EnemyTargeting));
                Assert.False(overlay.gameObject.activeSelf);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // With the rating prompt's asset set to ask from the first use, a won battle's results
        // screen goes on to the map, which asks for a rating: the rate-us screen opens over it.
        [Fact]
        public void AWonBattleGoesOnToTheMapWhichAsksForARatingWhenItIsDue()
        {
            try
            {
                DDF config = Config();
                config.Config.Logic.Battle.FastMaxMana = 0;
                // A player past the onboarding, which showed the first province's story.
                var progress = new HNF(config.Config.Logic, 1000L, UUF.FA(1));
                progress.TutorialsState.OnboardingTutorialState.QA();
                progress.TutorialsState.ProvinceStoryState.CompletedProvinceIdStories.Add("province_1");
                UXA screens = ScreenStackTests.LogIn(config, progress);
                Battle screen = Board(screens);
                UniRate.Instance.UsesUntilPrompt = 1;
                UniRate.Instance.DaysUntilPrompt = 0;
                var results = AllianceScreenTests.Field<OAF>(screens, "QW");
                screens.IYF(new LevelId("province_1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[4]);
                AllianceTests.RunUntil(() => screens.ZHF == results);

                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<XHA>(AllianceScreenTests.Field<NAF>(results, "IG"), "RA"));
                XTA[] stack = screens.OW.ToArray();
                Assert.IsType<LGA>(stack[stack.Length - 1]);
                Assert.IsType<ICF>(stack[stack.Length - 2]);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        [Fact]
        public void APveBattleWonOnTheBattleScreenOpensTheResultsScreen()
        {
            try
            {
                DDF config = Config();
                UXA screens = ScreenStackTests.LogIn(config);
                Battle screen = Board(screens);
                screens.IYF(new LevelId("province_1", 0), 0);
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
