using A;
using GameLogic.Alliance;
using Host;
using UI.TabPopup;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The leaderboards screen LeaderBoardType, opened as the program opens it, with the client logged in to
    // the game server stand-in: it asks the server for the board of its tab and lists it.
    public class LeaderboardScreenTests
    {
        // Another player founds Wolves; the HUD's leaderboards button opens the top players as the
        // server ranks them: that player first (the list shows the rows in sight), the client
        // second. A tap on that player's avatar opens the player's profile.
        [Fact]
        public void TheHudOpensTheTopPlayersAndARowOpensThePlayersProfile()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    FoundWolvesAndLogIn(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    Tap(Field<CGA>(Object.FindObjectOfType<HZA>(), "MKA"));
                    LeaderboardView view = Assert.IsType<LeaderBoardType>(screens.ZHF).XMA.GetComponent<LeaderboardView>();
                    RectTransform list = Field<RectTransform>(view, "_playerContentTransform");
                    AllianceTests.RunUntil(() => list.GetComponentInChildren<PlayerLeaderBoardCell>() != null);
                    Assert.True(Field<GameObject>(view, "_playerCellPrefab").activeSelf);
                    Assert.Equal("2", Text(Field<AYA>(view, "_playerRanking")));
                    PlayerLeaderBoardCell founder = list.GetComponentInChildren<PlayerLeaderBoardCell>();
                    Assert.Equal("1", Text(Field<AYA>(founder, "_ranking")));
                    Assert.Equal("Wolves", Text(Field<AYA>(founder, "_allianceName")));

                    Tap(Field<CGA>(founder, "_avatarButton"));
                    QHF profile = Assert.IsType<OHF>(screens.ZHF).XMA.GetComponent<QHF>();
                    AllianceTests.RunUntil(() => Text(Field<AYA>(profile, "GA")) == "Wolves");
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The client founds an alliance; the alliance screen's leaderboards button opens the
        // screen on the top alliances page, which lists the alliances the server ranks.
        [Fact]
        public void TheAllianceScreenOpensTheLeaderboardsOnTheTopAlliances()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, null, null);
                    AllianceTests.RunUntil(() => alliances.CurrentAlliance != null);

                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.OSF();
                    IDA alliance = screens.ZHF.XMA.GetComponent<IDA>();
                    AllianceTests.RunUntil(() => Text(Field<AYA>(alliance, "BA")) == "Wolves");
                    Field<Button>(Field<ZHA>(alliance, "RF"), "button").OnPointerClick(new PointerEventData(null));
                    LeaderboardView view = Assert.IsType<LeaderBoardType>(screens.ZHF).XMA.GetComponent<LeaderboardView>();
                    RectTransform list = Field<RectTransform>(view, "_allianceContentTransform");
                    AllianceTests.RunUntil(() => list.GetComponentInChildren<ZQA>() != null);
                    Assert.True(Field<GameObject>(view, "_allianceCellPrefab").activeSelf);
                    Assert.False(Field<GameObject>(view, "_playerCellPrefab").activeSelf);
                    Assert.Equal("Wolves", Text(Field<AYA>(Assert.Single(list.GetComponentsInChildren<ZQA>()), "GP")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
