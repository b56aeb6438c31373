using A;
using GameLogic.Alliance;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The leaderboards screen EHF, opened as the program opens it, with the client logged in to
    // the game server stand-in: it shows the page of the tab it was opened on.
    public class LeaderboardScreenTests
    {
        // The HUD's leaderboards button opens the screen on the top players page; closing it
        // hides its view.
        [Fact]
        public void TheHudOpensTheLeaderboardsOnTheTopPlayersPage()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    Tap(Field<CGA>(Object.FindObjectOfType<HZA>(), "MKA"));
                    EHF leaderboards = Assert.IsType<EHF>(Object.FindObjectOfType<UXA>().ZHF);
                    GameObject[] pages = Field<GameObject[]>(leaderboards, "tabs");
                    Assert.True(leaderboards.XMA.activeSelf);
                    Assert.True(pages[0].activeSelf);
                    Assert.False(pages[1].activeSelf);

                    Object.FindObjectOfType<UXA>().YWF();
                    Assert.False(leaderboards.XMA.activeSelf);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The client founds an alliance; the alliance screen's leaderboards button opens the
        // screen on the top alliances page.
        [Fact]
        public void TheAllianceScreenOpensTheLeaderboardsOnTheTopAlliancesPage()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    AllianceTests.LogIn(server);
                    XSA art = ScriptableObject.CreateInstance<XSA>();
                    art.I = new XSA.SymbolIdToClientData();
                    art.I["wolf"] = new XSA.SymbolClientData("wolf") { Image = new Sprite() };
                    HostLoop.RegisterResource("Configuration/AllianceConfig", art);
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, null, null);
                    AllianceTests.RunUntil(() => alliances.CurrentAlliance != null);

                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.OSF();
                    IDA view = screens.ZHF.XMA.GetComponent<IDA>();
                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "BA")) == "Wolves");
                    Field<Button>(Field<ZHA>(view, "RF"), "button").OnPointerClick(new PointerEventData(null));
                    EHF leaderboards = Assert.IsType<EHF>(screens.ZHF);
                    GameObject[] pages = Field<GameObject[]>(leaderboards, "tabs");
                    Assert.True(leaderboards.XMA.activeSelf);
                    Assert.False(pages[0].activeSelf);
                    Assert.True(pages[1].activeSelf);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
