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

        // Another player registers and the client logs in; the player finishes the stronghold and
        // builds a watchtower, finishing it at once (it costs nothing to build or skip in the test
        // config), then the HUD's raids button opens the raids screen.
        private static UXA LogInAndOpenRaids(GameServer.Server server, DDF config = null)
        {
            GameServerTests.AskTree(GameServerTests.Connect(server), GameServerTests.Registration());
            AllianceTests.LogIn(server, config);
            ALA game = Object.FindObjectOfType<ALA>();
            game.VLF(game.RXF.VA.CA);
            game.PLF("watchtower", "watchtower");
            game.VLF(game.RXF.VA.WA("watchtower", true));
            Tap(Field<CGA>(Object.FindObjectOfType<HZA>(), "YKA"));
            return Object.FindObjectOfType<UXA>();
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
                    UXA screens = LogInAndOpenRaids(server);
                    EGF view = Assert.IsType<IGF>(screens.ZHF).XMA.GetComponent<EGF>();
                    Assert.Equal("1", Text(Field<AYA>(view, "FA")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "EA")));
                    Assert.Equal("0", Text(Field<AYA>(view, "HA")));
                    Assert.Equal("0", Text(Field<AYA>(view, "GA")));
                    Assert.Equal("-", Text(Field<AYA>(view, "CA")));

                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "CA")) != "-");
                    LeaderboardResponse board = Object.FindObjectOfType<ILA>().TopPlayersCache;
                    Assert.Equal(2, board.TopPlayers.Count);
                    int rank = int.Parse(Text(Field<AYA>(view, "CA")));
                    Assert.Equal(Object.FindObjectOfType<KUF>().PlayerId, board.TopPlayers[rank - 1].Id);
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
                    UXA screens = LogInAndOpenRaids(server);
                    Tap(Field<CGA>(screens.ZHF.XMA.GetComponent<EGF>(), "KA"));
                    ZHF opponent = Assert.IsType<ZHF>(screens.ZHF);
                    MHF view = opponent.XMA.GetComponent<MHF>();
                    Assert.Equal("1", Text(Field<AYA>(view, "LA")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "NA")));
                    Assert.Equal(0, opponent.SelectedTeamId);
                    Assert.Equal(5, opponent.NNF.RF.AA());
                    Assert.False(Field<GameObject>(view, "KA").activeSelf);
                    Assert.True(Field<GameObject>(view, "ZA").activeSelf);
                    Assert.False(Field<GameObject>(view, "VA").activeSelf);

                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "PA")) != "-");
                    LeaderboardResponse board = Object.FindObjectOfType<ILA>().TopPlayersCache;
                    Assert.Equal(board.MyRankingPosition.ToString(), Text(Field<AYA>(view, "PA")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The battle config of the battle screen's test, with a raid's formation of five and its
        // background, a clock long enough to play, and strong heroes whose damage grows each turn.
        private static DDF PvpConfig()
        {
            DDF config = BattleScreenTests.Config();
            DZF battle = config.Config.Logic.Battle;
            var formation = new VBF { Id = "pvp", EnemyPositions = new List<BBF>() };
            for (int i = 0; i < 5; i++)
            {
                formation.EnemyPositions.Add(new BBF { SizeInColumns = 1, LeftPositionPerMil = 200 * i, BottomPositionPerMil = 1000 });
            }
            battle.WaveFormations.Add("pvp", formation);
            battle.PvpBackgroundId = "field";
            battle.PvpBattleSecondsLimit = 3600;
            battle.PvpTieBreakerDamageIncrementPerTurnPerMil = 1000;
            foreach (WMF hero in battle.Heroes.Values)
            {
                hero.Attack = 1000;
            }
            return config;
        }

        // The player finds the other player as its opponent, with the trophies and loot the server
        // set, attacks, and wins the battle on the battle screen; the results screen then shows the
        // result the server sends, which sets the player's trophies and adds the loot, once.
        [Fact]
        public void AWonRaidTakesTheTrophiesAndTheLootTheServerSends()
        {
            using (var server = new GameServer.Server(0, PvpConfig(), false))
            {
                server.Start();
                try
                {
                    UXA screens = LogInAndOpenRaids(server, PvpConfig());
                    Tap(Field<CGA>(screens.ZHF.XMA.GetComponent<EGF>(), "KA"));
                    MHF view = screens.ZHF.XMA.GetComponent<MHF>();
                    AllianceTests.RunUntil(() => !Field<GameObject>(view, "ZA").activeSelf);
                    // A new player's name and trophies; a tenth of its 1000 food; 10 trophies each
                    // way between equals, of which the player, with none, can lose none.
                    Assert.Equal("Guest", Text(Field<AYA>(Field<IAF>(view, "RA"), "nameLabel")));
                    Assert.Equal("[#!]x[#] 0", Count(Field<NGA>(view, "GA")));
                    Assert.Equal("100", Text(Field<AYA>(view, "SA")));
                    Assert.Equal("+10", Text(Field<AYA>(view, "TA")));
                    Assert.Equal("-0", Text(Field<AYA>(view, "UA")));

                    ALA game = Object.FindObjectOfType<ALA>();
                    int food = game.RXF.Food;
                    RBA battle = BattleScreenTests.Board(screens);
                    VAF results = Field<VAF>(screens, "LW");
                    // The attack button's action (its ZHA has no pointer handler to tap).
                    Field<ZHA>(view, "Z").LF();
                    AllianceTests.RunUntil(() => screens.ZHF == battle);
                    HostLoop.RunFrame(1f / 30f);
                    Assert.True(BattleScreenTests.Play(battle, 60).State.ME());
                    AllianceTests.RunUntil(() => screens.ZHF == results);
                    AllianceTests.RunUntil(() => game.RXF.Trophies != 0);
                    Assert.Equal(10, game.RXF.Trophies);
                    Assert.Equal(food + 100, game.RXF.Food);
                    // The results screen shows the server's result: a win of 10 trophies and the food.
                    MZF shown = Field<MZF>(results, "battleResult");
                    Assert.False(Field<bool>(results, "isWaitingForResult"));
                    Assert.True(shown.Z);
                    Assert.Equal(10, shown.LA);
                    Assert.Equal(100, shown.KA);
                    DEI result = Assert.Single(((HNF)game.RXF).QF.KA());
                    Assert.Equal("Guest", result.I.Name);
                    Assert.Equal(10, result.TrophyDelta);

                    // The client sends the result's id back; the server applies the result it
                    // sent to its progress, which becomes the client's, and sends it no more.
                    string player = Object.FindObjectOfType<KUF>().PlayerId;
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
                    Assert.Equal(food + 100, game.RXF.Food);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
