using System.Collections.Generic;
using System.Linq;
using A;
using GameLogic.Alliance;
using Host;
using Networking.Main;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Security.Tests.AllianceScreenTests;
using ChatMessages = Networking.Chat;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The chat screen RFF, opened as the program opens it, with the client logged in to the game
    // server stand-in and its chat.
    public class ChatScreenTests
    {
        // The rows the screen's list shows, as sender: text.
        private static List<string> Rows(QFF view)
        {
            return Field<RectTransform>(view, "content").GetComponentsInChildren<SFF>()
                .Select(row => Text(Field<AYA>(row, "EKA")) + ": " + JQF.WF(Field<AYA>(row, "RF").GetComponentInChildren<MyText>(true).GI))
                .ToList();
        }

        // Types the line in the screen's input, as the keyboard leaves it, and taps send.
        private static void Send(QFF view, string line)
        {
            DFF input = Field<DFF>(view, "input");
            input.AF = line;
            input.WF();
            Field<CGA>(view, "sendButton").OnPointerClick(new PointerEventData(null));
        }

        // Another player's line in the global channel, then the HUD's chat button: the screen
        // opens on that channel with the line in its list; a line sent from the screen's input
        // comes back from the chat server into the list.
        [Fact]
        public void ALineSentFromTheChatScreenComesBackIntoItsList()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server);
                    AllianceTests.RunUntil(() => connection.NJJ);
                    NXF other = GameServerTests.AskTree(GameServerTests.Connect(server), GameServerTests.Registration());
                    var otherChat = new TcpServerConnection<ChatMessages.ServerToClientMessage, ChatMessages.ClientToServerMessage>(false, "127.0.0.1", server.Port,
                        new UTF<ChatMessages.ClientToServerMessage>(new GTF()), new TTF<ChatMessages.ServerToClientMessage>(new HTF()), 4096, 65536, null,
                        new DebugProtocolCheckBinding(GameServer.Server.ChatProtocol));
                    otherChat.Send(new ChatMessages.LoginRequest { DeviceId = other.WF("deviceId").HA, AuthToken = other.WF("authToken").HA, Language = "en" }, true);
                    otherChat.Send(new ChatMessages.ClientChatRequest { Text = "hi" }, false);
                    UFF chat = Object.FindObjectOfType<UFF>();
                    AllianceTests.RunUntil(() => chat.LYA.Count == 1);
                    otherChat.Close();

                    UXA screens = Object.FindObjectOfType<UXA>();
                    Field<CGA>(screens.MHF, "UKA").OnPointerClick(new PointerEventData(null));
                    RFF screen = screens.GetComponentInChildren<RFF>(true);
                    QFF view = Field<QFF>(screen, "IG");
                    AllianceTests.RunUntil(() => Rows(view).SequenceEqual(new[] { "Guest: hi" }));

                    Send(view, "hello");
                    AllianceTests.RunUntil(() => chat.LYA.Count == 2);
                    // The list is rebuilt from the chat service: the line is the server's, with its
                    // sender.
                    Assert.Equal(connection.PlayerId, screen.XGA[1].JA);
                    AllianceTests.RunUntil(() => Rows(view).SequenceEqual(new[] { "Guest: hi", "Guest: hello" }));
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // Before any line has come, the HUD's chat button opens the screen on the global tab; the
        // chat guidelines, which a player sees on the first visit, open over it.
        [Fact]
        public void BeforeAnyLineTheChatOpensOnTheGlobalTabUnderItsGuidelines()
        {
            try
            {
                UXA screens = ScreenStackTests.LogIn(GameServerTests.Config());
                Tap(Field<CGA>(screens.MHF, "UKA"));
                XTA[] stack = screens.OW.ToArray();
                Assert.NotNull(Assert.IsType<PXA>(stack[stack.Length - 1]).GetComponentInChildren<TFF>(true));
                RFF screen = Assert.IsType<RFF>(stack[stack.Length - 2]);
                Assert.Equal(TabType.ChatGlobal, Field<LYF>(Field<QFF>(screen, "IG"), "tabs").CurrentTab);
            }
            finally
            {
                ScreenStackTests.Forget();
                HostLoop.Reset();
            }
        }

        // The alliance screen's chat preview opens the screen on the alliance tab: a line sent
        // there shows in its list and not in the global tab's.
        [Fact]
        public void AnAllianceLineShowsOnlyInTheAllianceTab()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server);
                    AllianceTests.RunUntil(() => connection.NJJ);
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    PlayerAllianceData founded = null;
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, alliance => founded = alliance, error => Assert.Fail(error));
                    AllianceTests.RunUntil(() => founded != null);

                    UXA screens = Object.FindObjectOfType<UXA>();
                    screens.OSF();
                    IDA allianceView = Assert.IsType<BLA>(screens.ZHF).XMA.GetComponent<IDA>();
                    Field<TZA>(allianceView, "ZA").GetComponent<CGA>().OnPointerClick(new PointerEventData(null));
                    RFF screen = Assert.IsType<RFF>(screens.ZHF);
                    QFF view = Field<QFF>(screen, "IG");

                    Send(view, "wolves only");
                    UFF chat = Object.FindObjectOfType<UFF>();
                    AllianceTests.RunUntil(() => chat.QYA.Count == 1);
                    AllianceTests.RunUntil(() => Rows(view).SequenceEqual(new[] { "Guest: wolves only" }));

                    Field<Button>(Field<LYF>(view, "tabs").IA(TabType.ChatGlobal), "SF").OnPointerClick(new PointerEventData(null));
                    AllianceTests.RunUntil(() => Rows(view).Count == 0);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }
    }
}
