using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Battle;
using GameLogic.Characters;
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

        // The level's background art, the reward items' art and the board's art, which the
        // scene's plain assets lack.
        internal static RBA Board(UXA screens)
        {
            var backgrounds = (VSA.BackgroundIdToData)typeof(VSA).GetField("backgrounds", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(Resources.Load<VSA>("Configuration/BattleConfig"));
            backgrounds["field"] = new PSA { I = new List<Sprite>(), Z = new Sprite() };
            var items = Resources.Load<InventoryClientConfiguration>("Configuration/InventoryConfig");
            foreach (string id in new[] { "item_cloth", "hero_feather" })
            {
                items.I[id] = new InventoryClientConfiguration.ItemClientData(id) { Image = new Sprite() };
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

        // With the heroes' specials ready from the start, a tap on the second hero's card casts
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
                screens.IYF(new LevelId("p1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                var controller = AllianceScreenTests.Field<EVF>(screen, "battleController");

                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[1]);
                PBF cast = Assert.IsType<PBF>(Assert.Single(AllianceScreenTests.Field<PZF>(controller, "_battleData").I));
                Assert.Equal(1, cast.HeroIndex);
                Assert.True(controller.State.ME());
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // The map art the client keeps: the first province's outline.
        internal static void MapArt()
        {
            var map = Resources.Load<MapClientConfiguration>("Configuration/MapConfig");
            map.I.AddRange(new[] { new Vector2(0, 0), new Vector2(100, 0), new Vector2(0, 100) });
            map.FA["p1"] = new ProvinceData("p1") { Points = new List<int> { 0, 1, 2 }, LevelPath = new List<Vector2>() };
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
                progress.TutorialsState.ProvinceStoryState.CompletedProvinceIdStories.Add("p1");
                UXA screens = ScreenStackTests.LogIn(config, progress);
                RBA screen = Board(screens);
                MapArt();
                // The rate-us screen shows a walking statue, art the client keeps.
                HostLoop.RegisterResource("Characters/titan_statue_walking", new GameObject("statue").AddComponent<RectTransform>());
                UniRate.Instance.UsesUntilPrompt = 1;
                UniRate.Instance.DaysUntilPrompt = 0;
                var results = AllianceScreenTests.Field<OAF>(screens, "QW");
                FillButtons(results);
                screens.IYF(new LevelId("p1", 0), 0);
                CKF board = AllianceScreenTests.Field<CKF>(screen, "BattleView");
                AllianceTests.RunUntil(() => board.UserInputEnabled);
                AllianceScreenTests.Tap((CGA)AllianceScreenTests.Field<List<XHA>>(board, "heroAnchors")[0]);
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
                screens.IYF(new LevelId("p1", 0), 0);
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
