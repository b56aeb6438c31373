using System.Collections.Generic;
using System.Reflection;
using A;
using Host;
using Networking.Main;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The alliance screen BLA and another player's profile OHF, opened as the program opens them,
    // with the client logged in to the game server stand-in.
    public class AllianceScreenTests
    {
        internal static T Field<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        internal static string Text(AYA label)
        {
            MyText text = label.GetComponentInChildren<MyText>(true);
            return text != null ? text.SI : null;
        }

        internal static void Tap(CGA button)
        {
            button.OnPointerClick(new PointerEventData(null));
        }

        // Another player founds the open alliance Wolves, then the client logs in.
        internal static string FoundWolvesAndLogIn(GameServer.Server server)
        {
            var founder = GameServerTests.Connect(server);
            string founderId = GameServerTests.AskTree(founder, GameServerTests.Registration()).WF("playerId").HA;
            GameServerTests.Ask<CreateAllianceResponse>(founder, new CreateAllianceRequest { Name = "Wolves", Description = "", SymbolId = "wolf" });
            founder.Close();
            AllianceTests.LogIn(server);
            return founderId;
        }

        // Without an alliance the screen lists the open alliances the server recommends; a tap on
        // a card opens the alliance's dialog, whose join button joins it, and the screen turns to
        // the alliance's panel.
        [Fact]
        public void TheAllianceScreenListsAnOpenAllianceAndAfterJoiningShowsIt()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    FoundWolvesAndLogIn(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.OSF();
                    IDA view = Assert.IsType<BLA>(screens.ZHF).XMA.GetComponent<IDA>();
                    RectTransform list = Field<RectTransform>(view, "XA");
                    AllianceTests.RunUntil(() => list.GetComponentInChildren<BQA>() != null);
                    BQA card = Assert.Single(list.GetComponentsInChildren<BQA>());
                    Assert.Equal("Wolves", Text(Field<AYA>(card, "GP")));
                    Assert.Equal("1/50", Text(Field<AYA>(card, "NP")));

                    Tap(Field<CGA>(card, "GZ"));
                    SDA dialog = Assert.IsType<PXA>(screens.ZHF).GetComponentInChildren<SDA>(true);
                    Tap(Field<CGA>(dialog, "BZ"));
                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "BA")) == "Wolves");
                    Assert.Equal("2/50", Text(Field<AYA>(view, "AF")));
                    Assert.True(Field<LRA>(view, "FA").gameObject.activeSelf);
                    Assert.False(Field<LRA>(view, "AA").gameObject.activeSelf);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The profile of another player, opened by its id, shows what the server answers: the
        // name of a new player, its level, place in the ranking, its alliance and its defence team.
        [Fact]
        public void AnotherPlayersProfileShowsTheirNameAndAlliance()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    string founderId = FoundWolvesAndLogIn(server);
                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.PGF(founderId);
                    QHF view = Assert.IsType<OHF>(screens.ZHF).XMA.GetComponent<QHF>();
                    AllianceTests.RunUntil(() => Text(Field<AYA>(view, "GA")) == "Wolves");
                    Assert.Equal("Guest", Text(Field<AYA>(view, "JA")));
                    Assert.Equal("1", Text(Field<AYA>(view, "IA")));
                    Assert.NotEqual("-", Text(Field<AYA>(view, "RA")));
                    Assert.True(Field<GameObject>(view, "UA").activeSelf);

                    // The profile has loaded and shows the player's defence team: the five heroes
                    // a new game starts with, each costing 2 of the 12 its level allows.
                    Assert.True(Field<GameObject>(view, "LA").activeSelf);
                    Assert.False(Field<GameObject>(view, "XA").activeSelf);
                    Assert.Equal(5, Field<List<AGA>>(view, "Z").FindAll(card => card.gameObject.activeSelf && card.CJF != null).Count);
                    Assert.Equal("10/12", Text(Field<AYA>(view, "FA")));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
