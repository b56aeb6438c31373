using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using GameLogic.Base;
using GameLogic.Inbox;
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
    // they open reach their screen or dialog without an exception; the watchtower, the training
    // camp and a hero's ascension do their work from their screens.
    public class WalkThroughTests
    {
        private static readonly List<string> Thrown = new List<string>();
        private static readonly HashSet<Type> Seen = new HashSet<Type>();

        // The shipped configuration whose first level's enemy does not last and whose second
        // level's boss (the thug) outlasts the heroes and kills one with each blow, with building
        // free, so that the walk builds what each screen needs at once.
        private static DDF Config()
        {
            DDF config = BattleScreenTests.Config();
            RMF thug = config.Config.Logic.Battle.Enemies["thug_assassin"];
            thug.Health = thug.Attack = 100000;
            foreach (MPF building in config.Config.Logic.Base.Buildings.Values)
            {
                building.UpgradeCosts = building.UpgradeCosts.Select(cost => new MDF()).ToList();
            }
            return config;
        }

        // Logs in to the stand-in, finishes the stronghold, builds a watchtower, a forge, a
        // training camp and a mine, raised with the stronghold and turned into barracks, and
        // draws a troop; from then on every exception is kept.
        private static UXA Start(GameServer.Server server, Action<HNF> start = null)
        {
            server.Start();
            AllianceTests.LogIn(server, Config(), start);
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
            // Barracks take the place of a building of the second level, with the stronghold's.
            foreach (HZF building in new[] { game.RXF.VA.CA, game.RXF.VA.WA(slot, true) })
            {
                game.ZLF(building);
                game.VLF(building);
            }
            game.MLF("barracks", slot);
            game.VLF(game.RXF.VA.WA(slot, true));
            game.WXF(logic.Shop.Lottery.TroopLotteryProductId);
            // The running quest lines come with the client's first request after its wait of 30
            // seconds.
            for (int second = 0; second < 31; second++)
            {
                OTF.HA(OTF.JA + 1);
                HostLoop.RunFrame(1f / 30f);
            }
            AllianceTests.RunUntil(() => Object.FindObjectOfType<ZRF>().WZI.Count > 0);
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
        internal static UXA Home()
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
                // A dialog that needs an answer gets its first; a bare one (with buttons of its
                // own) is closed.
                if (screens.ZHF == top && top is PXA dialog)
                {
                    XHA answer = dialog.GetComponentInChildren<ORA>(true).WA.FirstOrDefault();
                    if (answer != null)
                    {
                        answer.LF();
                    }
                    else
                    {
                        screens.YWF();
                    }
                    Frames(30);
                }
            }
            return screens;
        }

        // The frames of count thirtieths of a second, run a tenth of a second at a time.
        private static void Frames(int count)
        {
            for (int i = 0; i < count / 3; i++)
            {
                HostLoop.RunFrame(0.1f);
            }
        }

        // A tap as a user gives it: on the button's own pointer handler, or on the Button it
        // listens to; the frames after it run, and the screen it leaves on top is kept.
        internal static XTA Tap(Component button)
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

        // What the action of the given index in the slot's menu on the Base opens (the slot's tap
        // alone for a slot without a menu).
        private static XTA Menu(string slot, int index)
        {
            WNA home = (WNA)Home().ZHF;
            KPA map = home.XMA.GetComponent<KPA>();
            XTA shown = Tap(Field<SGA>(map.AF(slot), "_hexButton"));
            // The base scrolls to the building before its menu shows.
            Frames(60);
            NPA cell = Field<ZPA>(map, "AA").HA(index);
            return shown != home || cell == null ? shown : Tap(Field<UnityEngine.UI.Button>(cell, "button"));
        }

        // The slot of the player's building.
        private static string Slot(string building)
        {
            return Object.FindObjectOfType<OWA>().PA.Base.Slots.Keys.First(slot => Object.FindObjectOfType<ALA>().RXF.VA.WA(slot, false)?.Config.Id == building);
        }

        // The player's progress as the stand-in keeps it.
        private static HNF Held(GameServer.Server server)
        {
            object account = ((System.Collections.IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server)).Values.Cast<object>().Single();
            return (HNF)account.GetType().GetField("Progress").GetValue(account);
        }

        // The Base screen's slots: a free slot opens the construct menu, a building its action
        // menu, whose actions open the building's screens (watchtower, forge, training camp,
        // barracks and its troop level-up) and dialogs. A house is being built on the last slot,
        // so the first construction chosen waits for it.
        [Fact]
        public void EachSlotsMenuAndEachActionsScreenAnswer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    Object.FindObjectOfType<ALA>().PLF("house", Object.FindObjectOfType<OWA>().PA.Base.Slots.Keys.Last());
                    var opened = new HashSet<Type>();
                    foreach (string slot in Object.FindObjectOfType<OWA>().PA.Base.Slots.Keys)
                    {
                        for (int action = 0; action < 6; action++)
                        {
                            int index = action;
                            Func<XTA> open = () => Menu(slot, index);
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
                    Assert.Superset(new HashSet<Type> { typeof(EPA), typeof(WatchtowerController), typeof(EVA), typeof(NVA), typeof(PZA) }, opened);
                    // The barracks' troop opens its level-up.
                    Assert.Contains(typeof(TroopAdvancingScreenWidget), Seen);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The map's current province shows its levels; a level opens its info (after the
        // province's story, the first time), whose fight button opens the team picker, whose
        // fight button starts the battle. Fled, the battle is lost and over, and the next starts;
        // won, the results show and lead back to the map; the next level, lost by the heroes'
        // death, shows its results, which lead back to the map with a hint of the summon.
        [Fact]
        public void LevelsFromTheMapAreFledWonAndLostToTheirResults()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    Func<bool, Battle> fight = next =>
                    {
                        Assert.IsType<ICF>(Tap(Field<Component>(Home().MHF, "HKA")));
                        Tap(screens.ZHF.XMA.GetComponentsInChildren<XCF>().First(province => Field<bool>(province, "interactable")));
                        IEnumerable<ECF> open = Object.FindObjectsOfType<ECF>().Where(shown => Field<bool>(shown, "_unlocked")).OrderBy(shown => Field<GameLogic.Map.LevelId>(shown, "_levelId").Index);
                        ECF level = next ? open.Last() : open.First();
                        // The province's story shows first, the first time.
                        for (XTA shown = Tap(Field<Component>(level, "I")); shown is VWF; shown = Tap(Field<CGA>(Field<ATF>(shown, "IG"), "BNA")))
                        {
                        }
                        Assert.IsType<DJF>(screens.ZHF);
                        Assert.IsType<KSF>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<ZJF>(true), "KA")));
                        return Assert.IsType<Battle>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<XSF>(true), "IA")));
                    };
                    fight(false);
                    typeof(UXA).GetMethod("HandleBackButton", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(screens, null);
                    Frames(30);
                    PXA flee = Assert.IsType<PXA>(screens.ZHF);
                    flee.GetComponentInChildren<ORA>(true).WA[1].LF();
                    Frames(60);
                    Assert.IsType<ICF>(screens.ZHF);

                    Assert.True(BattleScreenTests.Play(fight(false)).State.ME());
                    Frames(60);
                    OAF results = Assert.IsType<OAF>(screens.ZHF);
                    Assert.IsType<ICF>(Tap(Field<Component>(Field<NAF>(results, "IG"), "JA")));

                    // The next level's boss kills the heroes.
                    EVF lost = BattleScreenTests.Play(fight(true), 40);
                    Assert.True(lost.State.ME());
                    Assert.DoesNotContain(lost.State.Heroes, hero => hero.GF);
                    Frames(60);
                    results = Assert.IsType<OAF>(screens.ZHF);
                    // The map shows a hint after a defeat, whose button leads to the summon.
                    PXA hint = Assert.IsType<PXA>(Tap(Field<Component>(Field<NAF>(results, "IG"), "JA")));
                    Assert.IsType<FEF>(Tap(hint.GetComponentInChildren<ORA>(true).WA[0]));
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // Each HUD button shown opens its screen, whose buttons all answer: among them the chat
        // (on the global channel) and the quests (with the shipped quest lines, one in each event
        // tab). The Facebook button shows only in the window of a Facebook prompt, which no
        // stand-in gives.
        [Fact]
        public void EachHudButtonOpensItsScreenWhoseButtonsAllAnswer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    HZA hud = screens.MHF;
                    var expected = new Dictionary<string, Type>
                    {
                        { "IKA", typeof(PFF) }, { "CKA", typeof(FEF) }, { "RKA", typeof(FEF) }, { "YKA", typeof(IGF) }, { "WKA", typeof(LRF) },
                        { "PKA", typeof(IJF) }, { "ZKA", typeof(KYF) }, { "ZB", typeof(KYF) }, { "VKA", typeof(PCF) }, { "BKA", typeof(BLA) },
                        { "MKA", typeof(LeaderBoardType) }, { "UKA", typeof(RFF) }, { "KAA", typeof(InboxMenu) }, { "AAA", typeof(InventoryMenu) }, { "FAA", typeof(ARF) },
                        { "HKA", typeof(ICF) }
                    };
                    foreach (var button in expected)
                    {
                        Assert.True(Field<XHA>(Home().MHF, button.Key).gameObject.activeInHierarchy, button.Key);
                        TapAll(() =>
                        {
                            XTA screen = Tap(Field<Component>(Home().MHF, button.Key));
                            // A new device shows the chat guidelines over the chat on its first
                            // opening; the player closes them.
                            if (screen is PXA guidelines && guidelines.GetComponentInChildren<TFF>(true) != null)
                            {
                                screen = Tap(guidelines.GetComponentInChildren<TFF>(true).WA[0]);
                            }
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

        // For a player of the second level the Base starts the starter offer, which the HUD's
        // offer countdown opens; once the offer has run out and the lottery promotion's wait has
        // passed, the Base shows the promotion of a lottery. Each button of theirs and of the
        // lottery's offer answers.
        [Fact]
        public void TheStarterOfferAndTheLotteryPromotionShowOnTheBaseAndTheirButtonsAllAnswer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server, progress => progress.ProgressionState.AddXp(50));
                    Assert.True(Object.FindObjectOfType<ALA>().RXF.FF.HasActiveOffer);
                    TapAll(() => Assert.IsType<XGF>(Tap(Field<XHA>(Field<LGF>(Home().MHF, "DKA"), "SF"))));
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));

                    OTF.HA(OTF.JA + 86401);
                    Tap(Field<Component>(Home().MHF, "IKA"));
                    screens.VYF();
                    Frames(30);
                    // The Base's own notices come first.
                    for (int i = 0; i < 5 && screens.ZHF is PXA notice; i++)
                    {
                        Tap(notice.GetComponentInChildren<ORA>(true).WA[0]);
                    }
                    Assert.IsType<ERF>(screens.ZHF);
                    Func<XTA> promotion = () =>
                    {
                        Home().TSF();
                        Frames(30);
                        return Assert.IsType<ERF>(screens.ZHF);
                    };
                    TapAll(promotion);
                    // Its lottery's offer.
                    TapAll(() => Assert.IsType<GEF>(Tap(Field<Component>(Field<CRF>(promotion(), "IG"), "KA"))));
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // An hour after it was built, the watchtower's screen (its menu's first action) shows its
        // gathering of 3600 food and iron an hour, and its collect brings what it holds, 1000 of
        // each at its first level, into the stores as far as they hold (400 iron), on the
        // stand-in too.
        [Fact]
        public void TheWatchtowersScreenCollectsWhatItGatheredAfterAWait()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    Start(server);
                    WNF game = Object.FindObjectOfType<ALA>().RXF;
                    int food = game.Food;
                    OTF.HA(OTF.JA + 3600);
                    WatchtowerMenu menu = Field<WatchtowerMenu>(Assert.IsType<WatchtowerController>(Menu(Slot("watchtower"), 0)), "_menu");
                    Assert.Equal("[#!]x[#] 3600", Text(Field<AYA>(Field<NGA>(menu, "_ironSlider"), "CY")));
                    Tap(Field<XHA>(menu, "_collectButton"));
                    Assert.Equal(food + 1000, game.Food);
                    Assert.Equal(400, game.Iron);
                    AllianceTests.RunUntil(() => Held(server).Iron == 400);
                    Assert.Equal(food + 1000, Held(server).Food);
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A hero at its level cap is ascended from its info in the team edit (the heroes' screen's
        // team button, a hero's info button, the info's upgrade, the ascend button): the results
        // show and the 500 food it costs is taken, on the stand-in too.
        [Fact]
        public void AHeroAtItsLevelCapIsAscendedFromItsInfo()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server, progress => progress.AF.YA(progress.AF.Teams[0].TeamMembers[0].OwnedHeroId).Level = 5);
                    WNF game = Object.FindObjectOfType<ALA>().RXF;
                    string hero = game.AF.Teams[0].TeamMembers[0].OwnedHeroId;
                    int food = game.Food;
                    Tap(Field<Component>(Tap(Field<Component>(screens.MHF, "PKA")).XMA.GetComponent<UI.Elements.TabContentIaps>(), "m_ActionButton"));
                    TeamMemberUi member = screens.ZHF.XMA.GetComponentsInChildren<TeamMemberUi>().First(shown => shown.CurrentHeroId == game.AF.YA(hero).Id);
                    PXA info = Assert.IsType<PXA>(Tap(Field<XHA>(Field<AGA>(member, "_heroPortrait"), "infoButton")));
                    FIF ascension = Assert.IsType<FIF>(Tap(info.GetComponentInChildren<KGA>(true).WA[1]));
                    Assert.IsType<IIF>(Tap(Field<XHA>(Field<CIF>(ascension, "IG"), "Z")));
                    Assert.Equal(2, game.AF.YA(hero).AscensionLevel);
                    Assert.Equal(food - 500, game.Food);
                    AllianceTests.RunUntil(() => Held(server).AF.YA(hero).AscensionLevel == 2);
                    Assert.Equal(food - 500, Held(server).Food);
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // With its first recipe researched, the training camp's screen (its menu's first action)
        // trains a hero from the recipe's row, for 200 food; after the 120 s of training the row's
        // done button gives the hero, on the stand-in too.
        [Fact]
        public void AHeroIsTrainedInTheTrainingCampAndDoneAfterTheWait()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                try
                {
                    UXA screens = Start(server);
                    ALA game = Object.FindObjectOfType<ALA>();
                    string slot = Slot("trainingCamp");
                    game.RQF(slot, "novice");
                    OTF.HA(OTF.JA + 60);
                    Frames(3);
                    game.HQF(slot);
                    int food = game.RXF.Food;
                    int heroes = game.RXF.AF.OwnedIdToHeroDefinitions.Count;
                    XTA camp = Assert.IsType<NVA>(Menu(slot, 0));
                    Func<TrainingItemView> row = () => camp.XMA.GetComponentsInChildren<TrainingItemView>().First(shown => Field<string>(shown, "_itemId") == "novice");
                    PXA train = Assert.IsType<PXA>(Tap(Field<ZHA>(row(), "_actionButton")));
                    Assert.IsType<NVA>(Tap(train.GetComponentInChildren<ORA>(true).WA[0]));
                    Assert.Equal(food - 200, game.RXF.Food);
                    OTF.HA(OTF.JA + 120);
                    Frames(3);
                    Tap(Field<ZHA>(row(), "_actionButton"));
                    Assert.Equal(heroes + 1, game.RXF.AF.OwnedIdToHeroDefinitions.Count);
                    AllianceTests.RunUntil(() => Held(server).AF.OwnedIdToHeroDefinitions.Count == heroes + 1);
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A level won from the map that brings no recruits shows its results, whose recruits bar
        // stands at the player's ten recruits against their storage.
        [Fact]
        public void AWonLevelsResultsShowTheRecruitsAgainstTheirStorage()
        {
            Action<XNF> noRecruits = logic =>
            {
                logic.Battle.RewardExtraRecruitsMaximum = 0;
                logic.Map.Levels.ForEach(level => level.RecruitsReward = 0);
            };
            DDF config = Config();
            noRecruits(config.Config.Logic);
            using (var server = new GameServer.Server(0, config, false))
            {
                try
                {
                    UXA screens = Start(server, progress => progress.BF(10, true));
                    noRecruits(Object.FindObjectOfType<OWA>().PA);
                    Assert.IsType<ICF>(Tap(Field<Component>(Home().MHF, "HKA")));
                    Tap(screens.ZHF.XMA.GetComponentsInChildren<XCF>().First(province => Field<bool>(province, "interactable")));
                    ECF level = Object.FindObjectsOfType<ECF>().Where(shown => Field<bool>(shown, "_unlocked")).OrderBy(shown => Field<GameLogic.Map.LevelId>(shown, "_levelId").Index).First();
                    for (XTA shown = Tap(Field<Component>(level, "I")); shown is VWF; shown = Tap(Field<CGA>(Field<ATF>(shown, "IG"), "BNA")))
                    {
                    }
                    Assert.IsType<KSF>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<ZJF>(true), "KA")));
                    Assert.True(BattleScreenTests.Play(Assert.IsType<Battle>(Tap(Field<Component>(screens.ZHF.XMA.GetComponentInChildren<XSF>(true), "IA")))).State.ME());
                    Frames(150);
                    UnityEngine.UI.Slider recruits = Field<UnityEngine.UI.Slider>(Field<NAF>(Assert.IsType<OAF>(screens.ZHF), "IG"), "DA");
                    WNF game = Object.FindObjectOfType<ALA>().RXF;
                    Assert.Equal(game.VA.XA(GameLogic.ResourceType.Recruits), recruits.maxValue);
                    Assert.Equal(game.Recruits, recruits.value);
                    Assert.True(Thrown.Count == 0, string.Join("\n", Thrown));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
