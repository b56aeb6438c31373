using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using A;
using GameLogic.Base;
using GameLogic.Tutorials;
using Host;
using Networking.Main;
using Org.BouncyCastle.Crypto.Tls;
using UnityEngine;
using Xunit;
using ChatMessages = Networking.Chat;

namespace Security.Tests
{
    // The game server stand-in driven through the client's own transport (plain branch, protocol
    // line v47a): registration, login, a progress update applied in order, error answers, chat;
    // and with TLS, the client's key pin refusing the stand-in's key.
    public class GameServerTests
    {
        // The configuration that ships beside the stand-in, read anew for each test.
        internal static DDF Config()
        {
            return GameServer.Program.ReadConfig();
        }

        // The answers are kept as the game's JSON tree and mapped to messages by the test: the
        // config above lacks sections the mapper requires, so a registration answer is read as
        // the tree.
        internal static TcpServerConnection<NXF, ClientToServerMessage> Connect(GameServer.Server server, TlsAuthentication pin = null)
        {
            return new TcpServerConnection<NXF, ClientToServerMessage>(false, "127.0.0.1", server.Port,
                new UTF<ClientToServerMessage>(new GTF()), new WTF(), 65536, 131072, pin,
                new DebugProtocolCheckBinding(GameServer.Server.MainProtocol));
        }

        internal static T Ask<T>(TcpServerConnection<NXF, ClientToServerMessage> connection, ClientToServerMessage request)
            where T : ServerToClientMessage
        {
            return Assert.IsType<T>(JOF.UA<ServerToClientMessage>(AskTree(connection, request)));
        }

        internal static NXF AskTree(TcpServerConnection<NXF, ClientToServerMessage> connection, ClientToServerMessage request)
        {
            connection.Send(request, true);
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (true)
            {
                NXF answer = connection.ReceiveFramesSynchronously();
                if (answer != null)
                {
                    return answer;
                }
                Assert.False(connection.Closed, "connection closed: " + connection.Error);
                Assert.True(DateTime.UtcNow < end, "no answer to " + request.Frame);
                Thread.Sleep(10);
            }
        }

        internal static RegistrationRequest Registration()
        {
            return new RegistrationRequest("en", null, false, "vendor-1", "test", "test", "1.5.2", "378", null);
        }

        internal static LoginRequest Login(string deviceId, string authToken)
        {
            return new LoginRequest("en", null, false, deviceId, authToken, 1, "test", "test", "1.5.2", "378", true);
        }

        [Fact]
        public void ARegisteredPlayerLogsInAndItsOperationsAreAppliedToTheProgressTheServerKeeps()
        {
            DDF config = Config();
            using (var server = new GameServer.Server(0, config, false))
            {
                server.Start();
                var first = Connect(server);
                NXF registration = AskTree(first, Registration());
                first.Close();
                Assert.Equal("RegistrationResponse", registration.WF("frame").HA);
                Assert.False(string.IsNullOrEmpty(registration.WF("authToken").HA));

                var second = Connect(server);
                var login = Ask<LoginResponse>(second, Login(registration.WF("deviceId").HA, registration.WF("authToken").HA));
                Assert.Equal(registration.WF("playerId").HA, login.PlayerId);
                // The client holds the shipped config 1 already.
                Assert.Null(login.Config);

                // As the client does: the base is the progress received, the operation is stamped
                // with the time and hash of the progress after it.
                HNF game = JOF.UA<HNF>(registration.WF("progress"));
                int baseHash = (int)JOF.PA(game, false, null);
                game.GI(config.Config.Logic, false);
                game.WI(game.Time + 100L);
                var build = new CreateBuildingOperation { ConfigId = "mine", Slot = "area1_a2" };
                game.EI(build);
                build.Time = game.Time;
                build.Hash = (int)JOF.PA(game, false, null);
                var ok = Ask<UpdateProgressOkResponse>(second, new UpdateProgressRequest(0, baseHash, new List<OperationBase> { build }));
                Assert.Equal(new List<OperationResponse> { AckResponse.Ack }, ok.Results);

                var progress = Ask<GetProgressResponse>(second, new GetProgressRequest());
                Assert.Equal(1, progress.Version);
                Assert.Equal(900, progress.Progress.Food);

                // The progress received is the new base; an operation made against another
                // progress is not applied, and the answer carries the server's progress.
                var stale = new XPF { LastChatSeenTime = 5L, Time = game.Time, Hash = build.Hash };
                var conflict = Ask<UpdateProgressConflictResponse>(second, new UpdateProgressRequest(1, (int)JOF.PA(progress.Progress, false, null), new List<OperationBase> { stale }));
                Assert.Equal(UpdateProgressReason.StateConflict, conflict.Reason);
                Assert.Equal(1, conflict.Version);
                Assert.Equal(0L, conflict.Progress.LastAllianceChatSeenTime);
                second.Close();
            }
        }

        // The Main scene as the host makes it, its client pointed at the stand-in (outside a test,
        // a hosts-file setting) and without the key pin, which refuses the stand-in's key: the
        // client registers a new account and logs in.
        internal static ALA Register(GameServer.Server server)
        {
            ScreenStackTests.Forget();
            HostLoop.Reset();
            MainScene.RegisterTemplates();
            HostLoop.Start();
            GameObject scene = MainScene.Make();
            ServerConnection connection = scene.GetComponentInChildren<ServerConnection>(true);
            AllianceTests.PointAt(connection, server);
            scene.SetActive(true);
            ALA game = scene.GetComponentInChildren<ALA>(true);
            AllianceTests.RunUntil(() => connection.FEJ && game.LIJ);
            return game;
        }

        // The stand-in started without options serves the configuration that ships beside it: a
        // new client registers, logs in and starts the game that configuration makes.
        [Fact]
        public void TheClientRegistersWithTheStandInOnTheShippedConfiguration()
        {
            DDF config = GameServer.Program.ReadConfig();
            using (var server = new GameServer.Server(0, config, false))
            {
                server.Start();
                try
                {
                    ALA game = Register(server);

                    Assert.Equal(1, UnityEngine.Object.FindObjectOfType<OWA>().GA);
                    Assert.Equal(new[] { "forest_woodsman", "nordic_warrior", "nomad_scout", "cultist_female_poisoner", "oriental_brawler" },
                        game.RXF.AF.Teams[0].TeamMembers.ConvertAll(member => game.RXF.AF.YA(member.OwnedHeroId).Id));
                    // The onboarding begins, with what it seeds from the configuration.
                    Assert.Equal(TutorialType.Onboarding, game.RXF.PA.CurrentTutorialType);
                    Assert.Equal("dialog_1_1", game.RXF.PA.CurrentTutorialStep);
                    Assert.True(((HNF)game.RXF).TutorialsState.OnboardingTutorialState.Started);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        [Fact]
        public void AWrongTokenOrARequestBeforeLoginGetsAnErrorResponse()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                server.Start();
                var connection = Connect(server);
                NXF registration = AskTree(connection, Registration());
                connection.Close();

                connection = Connect(server);
                var error = Ask<ErrorResponse>(connection, new GetProgressRequest());
                Assert.Equal("NotLoggedIn", error.Code);
                error = Ask<ErrorResponse>(connection, Login(registration.WF("deviceId").HA, registration.WF("authToken").HA + "x"));
                Assert.Equal("InvalidAuthToken", error.Code);
                Assert.Equal("LoginRequest", error.RequestFrame);
                connection.Close();
            }
        }

        [Fact]
        public void ChatTakesTheMainAccountAndSendsALineToTheRoom()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                server.Start();
                var main = Connect(server);
                NXF registration = AskTree(main, Registration());
                main.Close();
                var chat = new TcpServerConnection<ChatMessages.ServerToClientMessage, ChatMessages.ClientToServerMessage>(false, "127.0.0.1", server.Port,
                    new UTF<ChatMessages.ClientToServerMessage>(new GTF()), new TTF<ChatMessages.ServerToClientMessage>(new HTF()), 4096, 65536, null,
                    new DebugProtocolCheckBinding(GameServer.Server.ChatProtocol));
                chat.Send(new ChatMessages.LoginRequest { DeviceId = registration.WF("deviceId").HA, AuthToken = registration.WF("authToken").HA, Language = "en" }, true);
                chat.Send(new ChatMessages.ClientChatRequest { Text = "hello" }, false);
                var answers = new List<ChatMessages.ServerToClientMessage>();
                DateTime end = DateTime.UtcNow.AddSeconds(20);
                while (answers.Count < 2 && DateTime.UtcNow < end && !chat.Closed)
                {
                    ChatMessages.ServerToClientMessage answer = chat.ReceiveFramesSynchronously();
                    if (answer != null)
                    {
                        answers.Add(answer);
                    }
                    Thread.Sleep(10);
                }
                chat.Close();
                Assert.Equal(2, answers.Count);
                Assert.Equal(ChatMessages.LoginRequest.FrameId, Assert.IsType<ChatMessages.AckResponse>(answers[0]).Ref);
                var line = Assert.IsType<ChatMessages.ServerChatRequest>(answers[1]);
                Assert.Equal("hello", line.Text);
                Assert.Equal(registration.WF("playerId").HA, line.PlayerId);
            }
        }

        // Every new player is named Guest: another player asking for that name, in any case, is
        // told it is taken; a name nobody holds is accepted.
        [Fact]
        public void ANameAnotherPlayerHoldsIsRefused()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                server.Start();
                AskTree(Connect(server), Registration());
                var second = Connect(server);
                AskTree(second, Registration());
                Assert.Equal("taken", Ask<CheckPlayerNameResponse>(second, new CheckPlayerNameRequest { Name = "guest" }).Error);
                Assert.Null(Ask<CheckPlayerNameResponse>(second, new CheckPlayerNameRequest { Name = "Wolfgang" }).Error);
                second.Close();
            }
        }

        // Logged in, the client asks for its running quest lines once its wait of 30 seconds has
        // passed, and stays connected: the server runs the recurring line on a map position and
        // the seasonal lines on none. The player starts a line; the operation reaches the server,
        // whose progress then holds the line, and the line keeps its id, under which the progress
        // stands, in the next answer.
        [Fact]
        public void AClientStaysConnectedThroughTheQuestRequestAndItsOperationsReachTheServer()
        {
            using (var server = new GameServer.Server(0, Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = AllianceTests.LogIn(server);
                    ZRF quests = UnityEngine.Object.FindObjectOfType<ZRF>();
                    for (int second = 0; second < 31; second++)
                    {
                        OTF.HA(OTF.JA + 1);
                        HostLoop.RunFrame(1f / 30f);
                    }
                    AllianceTests.RunUntil(() => quests.WZI.Count == 4);
                    Assert.Equal(0, quests.WZI.Find(line => line.QuestLineId == "forest").MapPositionIndex);
                    Assert.Equal(-1, quests.WZI.Find(line => line.QuestLineId == "season_easy").MapPositionIndex);

                    ALA game = UnityEngine.Object.FindObjectOfType<ALA>();
                    int started = quests.WZI[0].Id;
                    game.MXF(new List<int> { started });
                    var queued = (IEnumerable<OperationBase>)typeof(NTF).GetMethod("CJJ", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(game, null);
                    AllianceTests.RunUntil(() => !queued.Any());
                    Assert.True(connection.FEJ);
                    var raw = Connect(server);
                    Ask<LoginResponse>(raw, Login(PlayerPrefs.GetString("DeviceId"), PlayerPrefs.GetString("AuthToken")));
                    Assert.True(Ask<GetProgressResponse>(raw, new GetProgressRequest()).Progress.EF.Z(started));
                    Assert.Contains(Ask<GetActiveQuestsResponse>(raw, new GetActiveQuestsRequest()).ActiveQuestLines, line => line.Id == started);
                    raw.Close();
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        [Fact]
        public void WithTlsTheClientsKeyPinRefusesTheServer()
        {
            using (var server = new GameServer.Server(0, Config(), true))
            {
                server.Start();
                var connection = Connect(server, new TlsCertificateValidator());
                DateTime end = DateTime.UtcNow.AddSeconds(20);
                while (!connection.Closed && DateTime.UtcNow < end)
                {
                    connection.ReceiveFrames();
                    Thread.Sleep(10);
                }
                Assert.Equal(TcpServerConnectionState.TlsNegotiation, connection.State);
                Assert.Equal(90, Assert.IsType<TlsFatalAlert>(connection.Error).AlertDescription);
            }
            // An empty chain is refused the same way.
            Assert.Throws<TlsFatalAlert>(() => new TlsCertificateValidator().NotifyServerCertificate(new Certificate(new Org.BouncyCastle.Asn1.X509.X509CertificateStructure[0])));
        }
    }
}
