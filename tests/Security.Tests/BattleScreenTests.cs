using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Battle;
using GameLogic.Map;
using GameUI.View.Battle;
using Support;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    // The battle screen RBA as the screen stack opens it for a campaign level: the engine plays the
    // battle the screen started, and its end opens the results screen OAF.
    public class BattleScreenTests
    {
        // The results screen's buttons are of the abstract type XHA, which the scene cannot make:
        // each empty one gets a CGA; a reward's count row gets its image, a bar its fill, and missing
        // art is blank.
        internal static void FillButtons(Component root)
        {
            foreach (IFF reward in root.GetComponentsInChildren<IFF>(true))
            {
                // A reward item lies deeper than the scene's references are followed: its parts.
                foreach (FieldInfo field in typeof(IFF).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                {
                    bool part = typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract;
                    if (part && field.IsDefined(typeof(SerializeField), false) && (Object)field.GetValue(reward) == null)
                    {
                        var child = new GameObject(field.Name);
                        child.AddComponent<RectTransform>();
                        child.transform.SetParent(reward.transform, false);
                        field.SetValue(reward, typeof(Transform).IsAssignableFrom(field.FieldType) ? child.transform : child.AddComponent(field.FieldType));
                    }
                }
            }
            foreach (Image image in root.GetComponentsInChildren<Image>(true))
            {
                // Missing art is blank.
                if (image.sprite == null)
                {
                    image.sprite = new Sprite();
                }
            }
            foreach (Slider slider in root.GetComponentsInChildren<Slider>(true))
            {
                // A resource bar's fill, which it colours when full.
                if (slider.transform.Find("Fill") == null)
                {
                    var fill = new GameObject("Fill");
                    fill.AddComponent<RectTransform>();
                    fill.AddComponent<Image>();
                    fill.transform.SetParent(slider.transform, false);
                }
            }
            foreach (MonoBehaviour part in root.GetComponentsInChildren<MonoBehaviour>(true))
            {
                foreach (FieldInfo field in part.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
                {
                    if (field.FieldType == typeof(YGA) && (Object)field.GetValue(part) != null && ((YGA)field.GetValue(part)).GetComponent<CanvasGroup>() == null)
                    {
                        // A reward's icon fades in.
                        ((YGA)field.GetValue(part)).gameObject.AddComponent<CanvasGroup>();
                    }
                    if (part is YGA && field.Name == "KE")
                    {
                        // A reward's count row shows its icon's image.
                        var row = (RectTransform)field.GetValue(part);
                        if (row.GetComponent<Image>() == null)
                        {
                            row.gameObject.AddComponent<Image>().sprite = new Sprite();
                        }
                    }
                    if (field.FieldType == typeof(XHA) && (Object)field.GetValue(part) == null)
                    {
                        var button = new GameObject(field.Name);
                        button.AddComponent<RectTransform>();
                        button.transform.SetParent(part.transform, false);
                        field.SetValue(part, button.AddComponent<CGA>());
                    }
                }
            }
        }

        // The shipped configuration, whose first level's enemy is too weak to last.
        internal static DDF Config()
        {
            DDF config = GameServerTests.Config();
            RMF scout = config.Config.Logic.Battle.Enemies["ratman_scout"];
            scout.Health = 1;
            scout.HealthPerLevel = 0;
            return config;
        }

        // The level's background art and the board's art, which the scene's plain assets lack.
        internal static RBA Board(UXA screens)
        {
            var backgrounds = (VSA.BackgroundIdToData)typeof(VSA).GetField("backgrounds", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Resources.Load<VSA>("Configuration/BattleConfig"));
            foreach (string id in new[] { "field", "arena", "lair" })
            {
                backgrounds[id] = new PSA { I = new List<Sprite>(), Z = new Sprite() };
            }
            var screen = (RBA)typeof(UXA).GetField("XW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens);
            CKF board = (CKF)typeof(RBA).GetField("BattleView", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screen);
            var sprites = new List<Sprite>();
            foreach (object element in System.Enum.GetValues(typeof(ElementType)))
            {
                sprites.Add(new Sprite());
            }
            typeof(CKF).GetField("elementSprites", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, sprites);
            typeof(CKF).GetField("tileMaterial", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(board, new Material((Shader)null));
            return screen;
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
                RBA screen = Board(screens);
                screens.IYF(new LevelId("province_1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                var controller = AllianceScreenTests.Field<EVF>(screen, "battleController");

                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[4]);
                PBF cast = Assert.IsType<PBF>(Assert.Single(AllianceScreenTests.Field<PZF>(controller, "_battleData").I));
                Assert.Equal(4, cast.HeroIndex);
                Assert.True(controller.State.ME());
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // The map art the client keeps: each province's outline, and the place and model of the
        // titan that the map's boss entry shows to a player with no alliance.
        internal static void MapArt()
        {
            var map = Resources.Load<MapClientConfiguration>("Configuration/MapConfig");
            map.I.AddRange(new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(0, 100) });
            map.Z.Add(new Vector2(50, 50));
            HostLoop.RegisterResource("Characters/titan_beholder", new GameObject("titan_beholder").AddComponent<RectTransform>());
            foreach (string province in new[] { "province_1", "province_2" })
            {
                map.FA[province] = new ProvinceData(province) { Points = new List<int> { 0, 1, 2 }, LevelPath = new List<Vector2>() };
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
                RBA screen = Board(screens);
                MapArt();
                // The rate-us screen shows a walking statue, art the client keeps.
                HostLoop.RegisterResource("Characters/titan_statue_walking", new GameObject("statue").AddComponent<RectTransform>());
                UniRate.Instance.UsesUntilPrompt = 1;
                UniRate.Instance.DaysUntilPrompt = 0;
                var results = AllianceScreenTests.Field<OAF>(screens, "QW");
                FillButtons(results);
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
                RBA screen = Board(screens);
                screens.IYF(new LevelId("province_1", 0), 0);
                HostLoop.RunFrame(1f / 30f);
                Assert.Same(screen, screens.ZHF);
                FillButtons((OAF)typeof(UXA).GetField("QW", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(screens));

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
