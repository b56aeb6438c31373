using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using A;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Missions;
using Networking.Main;
using Support;
using UnityEngine;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using static Security.Tests.WalkThroughTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The base: a building is paid for when its construction or upgrade starts and reaches its
    // next level when the timer ends; a producer makes its resource by the hour and gives only
    // what storage can hold. In the shipped configuration the stronghold takes 60 s to its first
    // level; the mine costs 100 food to build and 50 iron to upgrade, takes 600 s, makes 3600 iron
    // an hour and holds 1000; iron storage holds 400.
    public class BaseTests
    {
        // A new game whose stronghold has finished its first level at time 1060.
        private static HNF NewGame()
        {
            var game = new HNF(GameServerTests.Config().Config.Logic, 1000L, UUF.FA(3));
            game.WI(1060L);
            return game;
        }

        [Fact]
        public void AnUpgradeTakesItsCostAndFinishesOnTime()
        {
            HNF game = NewGame();
            Assert.Equal(1, game.VA.CA.Level);

            game.EI(new CreateBuildingOperation { ConfigId = "mine", Slot = "area1_a2" });
            HZF mine = game.VA.WA("area1_a2", true);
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
            game.EI(new CreateBuildingOperation { ConfigId = "mine", Slot = "area1_a2" });
            game.WI(1660L);

            // 300 s at 3600 an hour make 300 iron; all of it fits.
            game.WI(1960L);
            Assert.Equal(OperationResult.Ok, game.EI(new CollectResourcesOperation { Slot = "area1_a2" }));
            Assert.Equal(300, game.Iron);

            // Much later the mine is full at 1000, but storage takes only 100 more; the rest stays.
            game.WI(9000L);
            Assert.Equal(OperationResult.OutOfStorage, game.EI(new CollectResourcesOperation { Slot = "area1_a2" }));
            Assert.Equal(400, game.Iron);
            Assert.Equal(900, game.VA.WA("area1_a2", true).JF());
        }

        [Fact]
        public void BuildingLimitsAndTheConstructionQueueRefuse()
        {
            HNF game = NewGame();
            game.EI(new CreateBuildingOperation { ConfigId = "mine", Slot = "area1_a2" });

            // One mine per stronghold level 1, one construction at a time, and no second building
            // on a taken slot.
            Assert.Equal(OperationResult.NeedsStrongholdUpgrade, game.VA.JA("mine", "area1_a3"));
            Assert.Equal(OperationResult.SlotTaken, game.VA.JA("mine", "area1_a2"));
            Assert.Equal(OperationResult.OtherConstructionOngoing, game.VA.CA.BA());
        }

        // With building free, barracks made from a level 2 mine under the level 3 (top) stronghold
        // are raised to level 2 and then to their top level 3.
        [Fact]
        public void BarracksReachTheirTopLevelUnderTheTopStronghold()
        {
            XNF logic = GameServerTests.Config().Config.Logic;
            foreach (MPF building in logic.Base.Buildings.Values)
            {
                building.UpgradeCosts = building.UpgradeCosts.Select(cost => new MDF()).ToList();
            }
            var game = new HNF(logic, 1000L, UUF.FA(3));
            long time = 1060L;
            game.WI(time);
            game.EI(new CreateBuildingOperation { ConfigId = "mine", Slot = "area1_a2" });
            foreach (string slot in new[] { game.VA.CA.Slot, "area1_a2", game.VA.CA.Slot })
            {
                game.WI(time += 10000L);
                Assert.Equal(OperationResult.Ok, game.EI(new UpgradeBuildingOperation { Slot = slot }));
            }
            game.WI(time += 10000L);
            game.EI(new ConvertToAdvancedBuildingOperation { Slot = "area1_a2", AdvancedBuildingId = "barracks" });
            for (int level = 2; level <= 3; level++)
            {
                game.WI(time += 10000L);
                Assert.Equal(OperationResult.Ok, game.EI(new UpgradeBuildingOperation { Slot = "area1_a2" }));
                game.WI(time += 10000L);
                Assert.Equal(level, game.VA.WA("area1_a2", true).Level);
            }
        }

        // Logged in to the game server stand-in with a level 2 stronghold, a mine and a
        // watchtower, the player builds two farms from the Base's construct menu, each finished on
        // time, and ten minutes later collects from a farm and from the mine (holding more iron
        // than the iron storage) as the Base does, opens the watchtower and claims the finished
        // mission in its dialog: each operation reaches the stand-in, which holds the client's
        // progress; a new start loads that progress and plays on.
        [Fact]
        public void TwoFarmsAreBuiltCollectedAndTheirMissionClaimedOnTheStandInAndANewStartPlaysOn()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server, null, progress =>
                    {
                        progress.WI(progress.Time + 60);
                        progress.EI(new UpgradeBuildingOperation { Slot = "stronghold" });
                        progress.WI(progress.Time + 120);
                        foreach (string[] building in new[] { new[] { "mine", "area1_a3" }, new[] { "watchtower", "watchtower" } })
                        {
                            progress.EI(new CreateBuildingOperation { ConfigId = building[0], Slot = building[1] });
                            progress.WI(progress.Time + 600);
                        }
                    });
                    ALA game = Object.FindObjectOfType<ALA>();
                    UXA screens = Home();
                    KPA map = screens.ZHF.XMA.GetComponent<KPA>();
                    int gems = game.RXF.Gems;
                    foreach (string slot in new[] { "area1_a1", "area1_a2" })
                    {
                        Assert.IsType<EPA>(Tap(Field<SGA>(map.AF(slot), "_hexButton")));
                        Tap(screens.ZHF.XMA.GetComponentsInChildren<CPA>().Single(row => Field<string>(row, "_buildingId") == "farm"));
                        OTF.HA(game.RXF.Time + 60);
                        HostLoop.RunFrame(0.1f);
                        Assert.Equal(1, game.RXF.VA.WA(slot, true).Level);
                    }
                    OTF.HA(game.RXF.Time + 600);
                    HostLoop.RunFrame(0.1f);
                    Assert.Equal(OperationResult.Ok, screens.IWF(game.RXF.VA.WA("area1_a1", true)));
                    Assert.Equal(OperationResult.OutOfStorage, screens.IWF(game.RXF.VA.WA("area1_a3", true)));
                    screens.QYF();
                    screens.BWF(game.RXF.JF.FA().Single(mission => mission.IA));
                    Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<ORA>(true).WA[0].LF();
                    // The iron storage's 400 of the mine's iron, and the reward's gems.
                    Assert.Equal(new[] { 400, gems + 5 }, Synced(server, game));

                    // The app quits as the engine quits it, and starts anew.
                    typeof(QXA).GetMethod("OnApplicationQuit", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(Object.FindObjectOfType<QXA>(), null);
                    PlayerPrefs.Save();
                    HostLoop.Reset();
                    ScreenStackTests.Begin();
                    AllianceTests.PointAt(Object.FindObjectOfType<ServerConnection>(), server);
                    game = Object.FindObjectOfType<ALA>();
                    AllianceTests.RunUntil(() => Object.FindObjectOfType<UXA>().ZHF is WNA);
                    OTF.HA(game.RXF.Time + 600);
                    HostLoop.RunFrame(0.1f);
                    Assert.Equal(OperationResult.Ok, Object.FindObjectOfType<UXA>().IWF(game.RXF.VA.WA("area1_a2", true)));
                    Assert.Equal(new[] { 400, gems + 5 }, Synced(server, game));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // Once the client's queue is sent, without a conflict that restarts the game, the stand-in
        // holds the client's progress: its iron and gems.
        private static int[] Synced(GameServer.Server server, ALA game)
        {
            var queued = (IEnumerable<OperationBase>)typeof(NTF).GetMethod("CJJ", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
            AllianceTests.RunUntil(() => !queued.Any());
            Assert.DoesNotContain(Object.FindObjectOfType<UXA>().OW, screen => screen is ReconnectScene);
            object held = ((IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server))[PlayerPrefs.GetString("DeviceId")];
            var kept = (HNF)held.GetType().GetField("Progress").GetValue(held);
            Assert.Equal(JOF.PA(game.RXF, false, null), JOF.PA(kept, false, null));
            return new[] { kept.Iron, kept.Gems };
        }

        // Logged in to the stand-in with the stronghold finished, a free slot's construct menu
        // builds the mine from the mine's own row; a forge's row researches its recipe, then
        // crafts the item, each done and collected as its row is tapped again later.
        [Fact]
        public void TheConstructMenuBuildsAMineAndTheForgeCraftsAnItemFromTheirRows()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    ALA game = Object.FindObjectOfType<ALA>();
                    game.VLF(game.RXF.VA.CA);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    KPA map = screens.ZHF.XMA.GetComponent<KPA>();
                    XNF logic = Object.FindObjectOfType<OWA>().PA;
                    System.Func<string, string> free = building => logic.Base.Slots.Values.First(slot => slot.Type == logic.Base.Buildings[building].SlotType && slot.LevelRequirement <= 1 && game.RXF.VA.WA(slot.Id, false) == null).Id;
                    string mine = free("mine");
                    Assert.IsType<EPA>(Tap(Field<SGA>(map.AF(mine), "_hexButton")));
                    Tap(screens.ZHF.XMA.GetComponentsInChildren<CPA>().Single(row => Field<string>(row, "_buildingId") == "mine"));
                    Assert.Equal("mine", game.RXF.VA.WA(mine, true).Config.Id);

                    game.VLF(game.RXF.VA.WA(mine, true));
                    string forge = free("forge");
                    game.PLF("forge", forge);
                    game.VLF(game.RXF.VA.WA(forge, true));
                    Tap(Field<SGA>(map.AF(forge), "_hexButton"));
                    XTA screen = Assert.IsType<EVA>(Tap(Field<UnityEngine.UI.Button>(Field<ZPA>(map, "AA").HA(0), "button")));
                    for (int step = 0; step < 4; step++)
                    {
                        Tap(Field<ZHA>(screen.XMA.GetComponentsInChildren<CVA>().Single(row => Field<string>(row, "_itemId") == "battle_healing_potion"), "_actionButton"));
                        Tap(Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<ORA>(true).WA[0]);
                        OTF.HA(OTF.JA + 200);
                        UnityEngine.HostLoop.RunFrame(0.1f);
                    }
                    Assert.Equal(1, game.RXF.IF.Z("battle_healing_potion"));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}

