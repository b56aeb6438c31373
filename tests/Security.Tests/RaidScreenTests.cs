using System.Collections.Generic;
using System.Reflection;
using A;
using GameLogic.Battle;
using GameUI.View.Battle;
using Networking.Main;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The raids screens, opened as the program opens them, with the client logged in to the game
    // server stand-in: the raids screen IGF and the raid opponent screen ZHF.
    public class RaidScreenTests
    {
        // The count of a resource widget, after its icon's markup.
        private static string Count(NGA widget)
        {
            return Text((AYA)typeof(NGA).GetField("CY", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(widget));
        }

        // The client logs in with a watchtower, then the HUD's raids button opens the raids
        // screen.
        private static UXA LogInAndOpenRaids(GameServer.Server server, DDF config, out NXF other, System.Action<HNF> start = null)
        {
            LogInWithWatchtower(server, config, out other, start);
            Tap(Field<CGA>(Object.FindObjectOfType<HZA>(), "YKA"));
            return Object.FindObjectOfType<UXA>();
        }

        // Another player registers and builds a watchtower (as the client does: the stronghold is
        // built after a minute), and the client logs in; the player finishes the stronghold and
        // builds a watchtower, finishing both at once with gems.
        private static ALA LogInWithWatchtower(GameServer.Server server, DDF config, out NXF other, System.Action<HNF> start = null)
        {
            var connection = GameServerTests.Connect(server);
            other = GameServerTests.AskTree(connection, GameServerTests.Registration());
            HNF progress = JOF.UA<HNF>(other.WF("progress"));
            int hash = (int)JOF.PA(progress, false, null);
            progress.GI((config ?? GameServerTests.Config()).Config.Logic, false);
            progress.WI(progress.Time + 100L);
            var watchtower = new CreateBuildingOperation { ConfigId = "watchtower", Slot = "watchtower" };
            progress.EI(watchtower);
            watchtower.Time = progress.Time;
            watchtower.Hash = (int)JOF.PA(progress, false, null);
            GameServerTests.Ask<UpdateProgressOkResponse>(connection, new UpdateProgressRequest(0, hash, new List<OperationBase> { watchtower }));
            connection.Close();
            AllianceTests.LogIn(server, config, start);
            ALA game = Object.FindObjectOfType<ALA>();
            game.VLF(game.RXF.VA.CA);
            game.PLF("watchtower", "watchtower");
            game.VLF(game.RXF.VA.WA("watchtower", true));
            return game;
        }

        // With a watchtower, a player who has come through the first province (and its story) to
        // the shipped configuration's outpost (the second province's first level) taps it on the
        // map, past its first-outpost story: it opens the outpost screen, whose start button opens the raid
        // opponent screen for the outpost; it shows the opponent the server finds there, and its
        // attack button starts the battle.
        [Fact]
        public void AnOutpostsStartButtonFindsAnOpponentThereToAttack()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ALA game = LogInWithWatchtower(server, null, out _, progress =>
                    {
                        while (progress.BA.CurrentLevelId.ProvinceId == "province_1")
                        {
                            progress.QI(progress.BA.CurrentLevelId);
                        }
                        progress.TutorialsState.ProvinceStoryState.CompletedProvinceIdStories.Add("province_1");
                    });
                    game.ELF(GameLogic.Tutorials.SimpleTutorialType.FirstOutpost);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    Tap(Field<CGA>(screens.MHF, "HKA"));
                    AllianceTests.RunUntil(() => screens.ZHF is ICF);
                    ((ICF)screens.ZHF).GDI(game.RXF.BA.CurrentLevelId);
                    Tap((CGA)Field<XHA>(Assert.IsType<SHF>(screens.ZHF), "start"));
                    RaidScreen view = Assert.IsType<ZHF>(screens.ZHF).XMA.GetComponent<RaidScreen>();
                    AllianceTests.RunUntil(() => !Field<GameObject>(view, "ZA").activeSelf);
                    Assert.Equal("Guest", Text(Field<AYA>(Field<IAF>(view, "RA"), "nameLabel")));

                    Battle battle = BattleScreenTests.Board(screens);
                    Field<ZHA>(view, "Z").LF();
                    AllianceTests.RunUntil(() => screens.ZHF == battle);
                    Assert.Equal(BattleType.PvP, battle.Type);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A raid on the player's base (with its watchtower) and the alliance's titan hunt end
        // while the player is on the Base screen: the server delivers their results as pending
        // operations, which the client applies, and the defence results and the hunt's results
        // open over the screen; collecting the hunt's rewards closes them.
        [Fact]
        public void DefenceAndHuntResultsTheServerSendsOpenTheirScreens()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ALA game = LogInWithWatchtower(server, null, out _);
                    ServerConnection connection = Object.FindObjectOfType<ServerConnection>();
                    UXA screens = Object.FindObjectOfType<UXA>();
                    // The watchtower's hint dialog is closed.
                    Assert.Single(Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<ORA>(true).WA).LF();
                    Assert.IsType<WNA>(screens.ZHF);
                    var raider = new ClientPlayerData("raider", "Raider", "profile_icon_02", 1, 10, 100);
                    var results = new List<PendingOperation>
                    {
                        new ApplyPvpBattleResultOperation("defence", 0, new PvpBattleResult(game.RXF.Time, raider, 0, -10, 0, true, false)),
                        new TitanResultOperation("hunt", "titan_beholder", 1, 1000, 1000, new List<PlayerDamageEntry> { new PlayerDamageEntry(connection.PlayerId, 1000) }, 1000, 100, 0)
                    };
                    // The stand-in delivers them as it delivers a raid's defence and a hunt's end:
                    // it keeps each for the player and sends it; the client applies both.
                    object held = null;
                    foreach (object account in ((System.Collections.IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server)).Values)
                    {
                        if ((string)account.GetType().GetField("PlayerId").GetValue(account) == connection.PlayerId)
                        {
                            held = account;
                        }
                    }
                    MethodInfo deliver = typeof(GameServer.Server).GetMethod("Deliver", BindingFlags.Instance | BindingFlags.NonPublic);
                    results.ForEach(result => deliver.Invoke(server, new[] { held, result }));
                    AllianceTests.RunUntil(() => ((System.Collections.IDictionary)held.GetType().GetField("Pending").GetValue(held)).Count == 0);
                    // One screen at a time: the defence results first, the hunt's when they close.
                    // Each screen's button takes taps a second after it shows.
                    AHF defence = Assert.IsType<AHF>(screens.ZHF);
                    for (int frame = 0; frame < 5; frame++)
                    {
                        HostLoop.RunFrame(0.25f);
                    }
                    Tap((CGA)Field<XHA>(defence.XMA.GetComponent<FHF>(), "EA"));
                    TitanHuntResultsDialog hunt = Assert.IsType<TitanHuntResultsDialog>(screens.ZHF);
                    for (int frame = 0; frame < 5; frame++)
                    {
                        HostLoop.RunFrame(0.25f);
                    }
                    Tap((CGA)Field<XHA>(hunt.XMA.GetComponent<TitanHuntResultsItem>(), "Z"));
                    Assert.IsType<WNA>(screens.ZHF);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The raids screen shows the player's level, trophies (none yet: -1 shows as 0), the
        // watchtower's empty stores, and the player's place in the board the server ranked.
        [Fact]
        public void TheRaidsScreenShowsThePlayersPlaceInTheServersRanking()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    UXA screens = LogInAndOpenRaids(server, null, out _);
                    EGF view = Assert.IsType<IGF>(screens.ZHF).XMA.GetComponent<EGF>();
                    Assert.Equal("1", Text(Field<AYA>(view, "FA")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "EA")));
                    Assert.Equal("0", Text(Field<AYA>(view, "HA")));
                    Assert.Equal("0", Text(Field<AYA>(view, "GA")));
                    Assert.Equal("-", Text(Field<AYA>(view, "CA")));

                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "CA")) != "-");
                    LeaderboardResponse board = Object.FindObjectOfType<TopPlayersService>().TopPlayersCache;
                    Assert.Equal(2, board.TopPlayers.Count);
                    int rank = int.Parse(Text(Field<AYA>(view, "CA")));
                    Assert.Equal(Object.FindObjectOfType<ServerConnection>().PlayerId, board.TopPlayers[rank - 1].Id);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The raids screen's find-opponent button opens the opponent screen, which shows the
        // player's own panel from the state (level, trophies, the first team picked for the
        // attack, no energy refill offered while the PvP energy is full) and the player's place in
        // the server's board, and waits, busy, for the server's opponent.
        [Fact]
        public void TheOpponentScreenShowsThePlayersPanelWhileItWaitsForAnOpponent()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    UXA screens = LogInAndOpenRaids(server, null, out _);
                    Tap(Field<CGA>(screens.ZHF.XMA.GetComponent<EGF>(), "KA"));
                    ZHF opponent = Assert.IsType<ZHF>(screens.ZHF);
                    RaidScreen view = opponent.XMA.GetComponent<RaidScreen>();
                    Assert.Equal("1", Text(Field<AYA>(view, "LA")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "NA")));
                    Assert.Equal(0, opponent.SelectedTeamId);
                    Assert.Equal(5, opponent.NNF.RF.AA());
                    Assert.False(Field<GameObject>(view, "KA").activeSelf);
                    Assert.True(Field<GameObject>(view, "ZA").activeSelf);
                    Assert.False(Field<GameObject>(view, "VA").activeSelf);

                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "PA")) != "-");
                    LeaderboardResponse board = Object.FindObjectOfType<TopPlayersService>().TopPlayersCache;
                    Assert.Equal(board.MyRankingPosition.ToString(), Text(Field<AYA>(view, "PA")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The player, whose team is at level 10, finds the other player (its team at level 1) as its
        // opponent, with the trophies and loot the server set, attacks, and wins the battle by the
        // board's matches on the shipped configuration; the results screen then shows the
        // result the server sends, which sets the player's trophies and adds the loot, once. The
        // other player's watchtower keeps the raid as its defence, which it is sent as it logs in.
        [Fact]
        public void AWonRaidTakesTheTrophiesAndTheLootTheServerSends()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    UXA screens = LogInAndOpenRaids(server, null, out NXF other, progress =>
                    {
                        foreach (var member in progress.AF.Teams[0].TeamMembers)
                        {
                            progress.AF.YA(member.OwnedHeroId).Level = 10;
                        }
                    });
                    Tap(Field<CGA>(screens.ZHF.XMA.GetComponent<EGF>(), "KA"));
                    RaidScreen view = screens.ZHF.XMA.GetComponent<RaidScreen>();
                    AllianceTests.RunUntil(() => !Field<GameObject>(view, "ZA").activeSelf);
                    // A new player's name and trophies; a tenth of its food (1000, less 200 for the
                    // watchtower); 10 trophies each way between equals, of which the player, with
                    // none, can lose none.
                    Assert.Equal("Guest", Text(Field<AYA>(Field<IAF>(view, "RA"), "nameLabel")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "GA")));
                    Assert.Equal("80", Text(Field<AYA>(view, "SA")));
                    Assert.Equal("+10", Text(Field<AYA>(view, "TA")));
                    Assert.Equal("-0", Text(Field<AYA>(view, "UA")));

                    ALA game = Object.FindObjectOfType<ALA>();
                    int food = game.RXF.Food;
                    Battle battle = BattleScreenTests.Board(screens);
                    VAF results = Field<VAF>(screens, "LW");
                    // The attack button's action (its ZHA has no pointer handler to tap).
                    Field<ZHA>(view, "Z").LF();
                    AllianceTests.RunUntil(() => screens.ZHF == battle);
                    HostLoop.RunFrame(1f / 30f);
                    Assert.True(BattleScreenTests.Play(battle, 60).State.ME());
                    AllianceTests.RunUntil(() => screens.ZHF == results);
                    AllianceTests.RunUntil(() => game.RXF.Trophies != 0);
                    Assert.Equal(10, game.RXF.Trophies);
                    Assert.Equal(food + 80, game.RXF.Food);
                    // The results screen shows the server's result: a win of 10 trophies and the food.
                    MZF shown = Field<MZF>(results, "battleResult");
                    Assert.False(Field<bool>(results, "isWaitingForResult"));
                    Assert.True(shown.Z);
                    Assert.Equal(10, shown.LA);
                    Assert.Equal(80, shown.KA);
                    PvpBattleResult result = Assert.Single(((HNF)game.RXF).QF.KA());
                    Assert.Equal("Guest", result.I.Name);
                    Assert.Equal(10, result.TrophyDelta);

                    // The client sends the result's id back; the server applies the result it
                    // sent to its progress, which becomes the client's, and sends it no more.
                    string player = Object.FindObjectOfType<ServerConnection>().PlayerId;
                    object held = null;
                    foreach (object account in ((System.Collections.IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server)).Values)
                    {
                        if ((string)account.GetType().GetField("PlayerId").GetValue(account) == player)
                        {
                            held = account;
                        }
                    }
                    AllianceTests.RunUntil(() => ((System.Collections.IDictionary)held.GetType().GetField("Pending").GetValue(held)).Count == 0);
                    var progress = (HNF)held.GetType().GetField("Progress").GetValue(held);
                    Assert.Equal(10, progress.Trophies);
                    Assert.Equal(JOF.PA(progress, false, null), JOF.PA((HNF)game.RXF, false, null));
                    for (int frame = 0; frame < 30; frame++)
                    {
                        HostLoop.RunFrame(1f / 30f);
                    }
                    Assert.Equal(10, game.RXF.Trophies);
                    Assert.Equal(food + 80, game.RXF.Food);

                    var defender = GameServerTests.Connect(server);
                    GameServerTests.Ask<LoginResponse>(defender, GameServerTests.Login(other.WF("deviceId").HA, other.WF("authToken").HA));
                    // The defence came after the login's answer, before the ping's.
                    PvpBattleResult defence = ((ApplyPvpBattleResultOperation)Assert.Single(GameServerTests.Ask<PendingOperationsNotification>(defender, new PingRequest()).Operations)).Result;
                    defender.Close();
                    Assert.True(defence.IsDefense);
                    Assert.Equal((player, -80, 0), (defence.I.Id, defence.FoodDelta, defence.TrophyDelta));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
