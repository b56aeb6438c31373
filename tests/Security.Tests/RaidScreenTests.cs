using System.Reflection;
using A;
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
        private static UXA LogInAndOpenRaids(GameServer.Server server)
        {
            GameServerTests.AskTree(GameServerTests.Connect(server), GameServerTests.Registration());
            AllianceTests.LogIn(server);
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
    }
}
