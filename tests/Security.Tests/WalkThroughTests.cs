using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using GameLogic.Base;
using GameLogic.Battle;
using GameLogic.Inbox;
using GameLogic.Shop;
using GameUI.View.Battle;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // A player's walk through the screens as the Main scene the host makes holds them: logged in to
    // the game server stand-in, each HUD button, each building's menu and each button of the screen
    // they open reach their screen or dialog without an exception.
    public class WalkThroughTests
    {
        private static readonly List<string> Thrown = new List<string>();
        private static readonly HashSet<Type> Seen = new HashSet<Type>();

        // The battle screen's config with what the walk needs where it lacks it: a lottery of each
        // kind, the hero one featured and in the shop's rotations, gems for a draw, alliances, and a
        // forge, a training camp and barracks to build, free, with a slot to spare.
        private static DDF Config()
        {
            DDF config = BattleScreenTests.Config();
            XNF logic = config.Config.Logic;
            if (string.IsNullOrEmpty(logic.Shop.Lottery.HeroLotteryProductId))
            {
                var featured = new XCI { Type = EntityType.Hero, Id = logic.Battle.Heroes.Keys.First(), Amount = 1 };
                foreach (string id in new[] { "lottery_hero", "lottery_troop", "lottery_magic" })
                {
                    logic.Shop.Products.Add(id, new BCI { Id = id, GemPrice = 10, Amount = 1, HeroProbabilityPerMil = id == "lottery_troop" ? 0 : 500, HeroRarityWeights = new List<int> { 1 }, TroopRarityWeights = new List<int> { 1 }, FeaturedEntity = featured });
                }
                logic.Shop.Lottery.HeroLotteryProductId = "lottery_hero";
                logic.Shop.Lottery.TroopLotteryProductId = "lottery_troop";
                logic.Shop.Lottery.MagicLotteryProductId = "lottery_magic";
                foreach (List<UCI> rotation in new[] { logic.Shop.Lottery.FeaturedRotation, logic.Shop.Slot1Rotation, logic.Shop.Slot2Rotation, logic.Shop.Slot3Rotation })
                {
                    rotation[0].ProductId = "lottery_hero";
                }
            }
            foreach (var building in new[] { ("forge", BuildingSlotType.SmallB, "b1"), ("trainingCamp", BuildingSlotType.SmallA, "a2"), ("barracks", BuildingSlotType.Advanced, "b2") })
            {
                if (!logic.Base.Buildings.ContainsKey(building.Item1))
                {
                    logic.Base.Buildings.Add(building.Item1, new MPF
                    {
                        Id = building.Item1, SlotType = building.Item2, MaxLevel = 1, UpgradeCosts = new List<MDF> { new MDF() },
                        UpgradeTimes = new List<int> { 60 }, UpgradeSkipCosts = new List<int> { 0 }, BuildingsPerStrongholdLevel = new List<int> { 1 }
                    });
                }
                if (!logic.Base.Slots.ContainsKey(building.Item3))
                {
                    logic.Base.Slots.Add(building.Item3, new FZF { Id = building.Item3, Type = building.Item2 == BuildingSlotType.Advanced ? BuildingSlotType.SmallB : building.Item2 });
                }
            }
            // Alliances open from the first level; building costs nothing and finishes at once.
            logic.Alliance.Enabled = true;
            logic.Alliance.PlayerLevelRequirement = 0;
            logic.InitialGemAmount = Math.Max(logic.InitialGemAmount, 100);
            foreach (MPF building in logic.Base.Buildings.Values)
            {
                building.UpgradeCosts = building.UpgradeCosts.Select(cost => new MDF()).ToList();
                building.UpgradeSkipCosts = building.UpgradeSkipCosts.Select(cost => 0).ToList();
            }
            return config;
        }

        // Logs in to the stand-in, finishes the stronghold, builds a watchtower, a forge, a
        // training camp and a mine, turned into barracks, and draws a troop; from then on every
        // exception is kept.
        private static UXA Start(GameServer.Server server)
        {
            server.Start();
            AllianceTests.LogIn(server, Config());
            ALA game = Object.FindObjectOfType<ALA>();
            game.VLF(game.RXF.VA.CA);
            XNF logic = Object.FindObjectOfType<OWA>().PA;
            string slot = null;
            foreach (string building in new[] { "watchtower", "forge", "trainingCamp", "mine" })
            {
                BuildingSlotType type = logic.Base.Buildings[building].SlotType;
                slot = logic.Base.Slots.Values.First(free => free.Type == type && free.LevelRequirement <= 1 && game.RXF.VA.WA(free.Id, false) == null).Id;
                game.PLF(building, slot);
                game.VLF(game.RXF.VA.WA(slot, true));
            }
            game.MLF("barracks", slot);
            game.VLF(game.RXF.VA.WA(slot, true));
            game.WXF(logic.Shop.Lottery.TroopLotteryProductId);
            Thrown.Clear();
            Seen.Clear();
            Application.logMessageReceived += (message, trace, type) =>
            {
                if (type == LogType.Exception)
                {
                    Thrown.Add(trace);
                }
            };
            return Home();
        }

        // Back on the Base screen, with the dialogs and offers it shows answered.
        private static UXA Home()
        {
            UXA screens = Object.FindObjectOfType<UXA>();
            for (int i = 0; i < 10 && !(screens.ZHF is WNA && screens.OW.Count == 1); i++)
            {
                XTA top = screens.ZHF;
                if (screens.OW.Any(screen => screen is WNA))
                {
                    typeof(UXA).GetMethod("HandleBackButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screens, null);
                }
                else if (!(top is PXA))
                {
                    screens.VYF();
                }
                Frames(30);
                // A dialog that needs an answer gets its first.
                if (screens.ZHF == top && top is PXA dialog)
                {
                    dialog.GetComponentInChildren<ORA>(true).WA.First().LF();
                    Frames(30);
                }
            }
            return screens;
        }

        private static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                HostLoop.RunFrame(1f / 30f);
            }
        }

        // A tap as a user gives it: on the button's own pointer handler, or on the Button it
        // listens to; the frames after it run, and the screen it leaves on top is kept.
        private static XTA Tap(Component button)
        {
            var handler = button as IPointerClickHandler ?? (IPointerClickHandler)typeof(XHA).GetProperty("Button", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(button);
            handler.OnPointerClick(new PointerEventData(null));
            Frames(30);
            XTA top = Object.FindObjectOfType<UXA>().ZHF;
            Seen.Add(top.GetType());
            return top;
        }

        // Taps each button the screen shows, one after another, coming back to the screen (by
        // reopening it) after each that leaves it.
        private static void TapAll(Func<XTA> open)
        {
            XTA screen = open();
            var tapped = new HashSet<string>();
            for (int i = 0; i < 40; i++)
            {
                if (Object.FindObjectOfType<UXA>().ZHF != screen)
                {
                    Home();
                    screen = open();
                }
                GameObject view = screen is PXA ? screen.gameObject : screen.XMA;
                Component next = view.GetComponentsInChildren<MonoBehaviour>().Where(part => part is XHA || part is IPointerClickHandler && !(part is UnityEngine.UI.Button))
                    .OrderBy(part => part is BGA ? 1 : 0).FirstOrDefault(part => tapped.Add(part.transform.GetSiblingIndex() + part.name + part.GetType().Name + part.transform.parent.name));
                if (next == null)
                {
                    return;
                }
                Tap(next);
            }
        }

        // The Base screen's slots: a free slot opens the construct menu, a building its action
        // menu, whose actions open the building's screens (watchtower, forge, training camp,
        // barracks and its troop level-up) and dialogs.
        [Fact]
        public void EachSlotsMenuAndEachActionsScreenAnswer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    var opened = new HashSet<Type>();
                    foreach (string slot in Object.FindObjectOfType<OWA>().PA.Base.Slots.Keys)
                    {
                        for (int action = 0; action < 6; action++)
                        {
                            int index = action;
                            Func<XTA> open = () =>
                            {
                                WNA home = (WNA)Home().ZHF;
                                KPA map = home.XMA.GetComponent<KPA>();
                                XTA shown = Tap(Field<SGA>(map.AF(slot), "_hexButton"));
                                // The base scrolls to the building before its menu shows.
                                Frames(60);
                                NPA cell = Field<ZPA>(map, "AA").HA(index);
                                return shown != home || cell == null ? shown : Tap(Field<UnityEngine.UI.Button>(cell, "button"));
                            };
                            XTA screen = open();
                            opened.Add(screen.GetType());
                            if (screen is WNA || screen is PXA)
                            {
                                continue;
                            }
                            TapAll(open);
                            Assert.True(Thrown.Count == 0, slot + " " + index + ": " + string.Join("\n", Thrown));
                        }
                    }
                    Assert.Superset(new HashSet<Type> { typeof(EPA), typeof(KBA), typeof(EVA), typeof(NVA), typeof(PZA) }, opened);
                    // The barracks' troop opens its level-up.
                    Assert.Contains(typeof(CWF), Seen);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The map's current province shows its levels; a level opens its info, whose fight button
        // opens the team picker, whose fight button starts the battle. Fled, the battle is lost
        // and over, and the next starts; won, the results show and lead back to the map.
        [Fact]
        public void ALevelFromTheMapIsFoughtToItsResultsAfterAFledOne()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    Func<RBA> fight = () =>
                    {
                        Assert.IsType<ICF>(Tap(Field<Component>(Home().MHF, "HKA")));
                        Tap(screens.ZHF.XMA.GetComponentsInChildren<XCF>().First(province => Field<bool>(province, "interactable")));
                        ECF level = Object.FindObjectsOfType<ECF>().First(shown => Field<bool>(shown, "_unlocked"));
                        Assert.IsType<DJF>(Tap(Field<Component>(level, "I")));
                        Assert.IsType<KSF>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<ZJF>(true), "KA")));
                        return Assert.IsType<RBA>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<XSF>(true), "IA")));
                    };
                    fight();
                    typeof(UXA).GetMethod("HandleBackButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screens, null);
                    Frames(30);
                    PXA flee = Assert.IsType<PXA>(screens.ZHF);
                    flee.GetComponentInChildren<ORA>(true).WA[1].LF();
                    Frames(60);
                    Assert.IsType<ICF>(screens.ZHF);

                    Assert.True(BattleScreenTests.Play(fight()).State.ME());
                    Frames(60);
                    OAF results = Assert.IsType<OAF>(screens.ZHF);
                    Assert.IsType<ICF>(Tap(Field<Component>(Field<NAF>(results, "IG"), "JA")));
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        [Fact]
        public void EachHudButtonOpensItsScreenWhoseButtonsAllAnswer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    HZA hud = screens.MHF;
                    // The chat button opens the chat on no channel until a notification names one
                    // (left to the program's own mend).
                    var expected = new Dictionary<string, Type>
                    {
                        { "IKA", typeof(PFF) }, { "CKA", typeof(FEF) }, { "YKA", typeof(IGF) }, { "WKA", typeof(PXA) }, { "PKA", typeof(IJF) },
                        { "ZKA", typeof(KYF) }, { "VKA", typeof(PCF) }, { "BKA", typeof(BLA) }, { "MKA", typeof(EHF) }, { "KAA", typeof(HJF) },
                        { "AAA", typeof(TJF) }, { "FAA", typeof(ARF) }, { "HKA", typeof(ICF) }
                    };
                    foreach (var button in expected)
                    {
                        // A button the HUD hides (quests without quest lines) is not there to tap.
                        var shown = Field<XHA>(Home().MHF, button.Key);
                        if (!shown.gameObject.activeInHierarchy || shown is CGA face && !face.SEF)
                        {
                            continue;
                        }
                        TapAll(() =>
                        {
                            XTA screen = Tap(Field<Component>(Home().MHF, button.Key));
                            Assert.True(button.Value.IsInstanceOfType(screen), button.Key + " opened " + screen);
                            return screen;
                        });
                        Assert.True(Thrown.Count == 0, button.Key + ": " + string.Join("\n", Thrown));
                    }
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
