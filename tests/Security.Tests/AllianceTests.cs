using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using A;
using GameLogic.Alliance;
using Host;
using Networking.Main;
using Support;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace Security.Tests
{
    // The alliance service TQA over the client's own link to the game server stand-in, and WPF, the
    // alliance rank rules the service checks before promoting, demoting and editing.
    public class AllianceTests
    {
        private static readonly FieldInfo Pin = typeof(ServerConnection).GetField("_tlsAuthentication", BindingFlags.Static | BindingFlags.NonPublic);
        private static readonly object Pinned = Pin.GetValue(null);

        internal static void RunUntil(Func<bool> done)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(20);
            while (!done())
            {
                Assert.True(DateTime.UtcNow < end, "timed out");
                HostLoop.RunFrame(1f / 30f);
                Thread.Sleep(10);
            }
        }

        // The client logs in with a new account of the stand-in on this machine, without the pin,
        // which refuses the stand-in's key; the account starts where the test sets it, if it does.
        internal static ServerConnection LogIn(GameServer.Server server, DDF config = null, Action<HNF> start = null)
        {
            NXF account = GameServerTests.AskTree(GameServerTests.Connect(server), GameServerTests.Registration());
            // The client's config points its chat service at the stand-in too.
            config = config ?? GameServerTests.Config();
            config.Config.ChatServer.Port = server.Port;
            ScreenStackTests.LogIn(config, PastOnboarding(server, account, config, start));
            ServerConnection connection = Object.FindObjectOfType<ServerConnection>();
            typeof(ServerConnection).GetMethod("SaveCredentials", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(connection,
                new object[] { account.WF("deviceId").HA, account.WF("authToken").HA, account.WF("publicId").HA });
            PointAt(connection, server);
            RunUntil(() => connection.FEJ);
            return connection;
        }

        // The client's connection goes to the stand-in on this machine, without the pin.
        internal static void PointAt(ServerConnection connection, GameServer.Server server)
        {
            Pin.SetValue(null, null);
            typeof(ServerConnection).GetField("_mainServerUrl", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(connection, "empires://127.0.0.1:" + server.Port + "/");
        }

        // The account's progress on the stand-in is set past the onboarding, as the client's is
        // (whose tutorial would otherwise take the screens), so the client starts from the same
        // progress as the stand-in and its operations apply there.
        private static HNF PastOnboarding(GameServer.Server server, NXF account, DDF config, Action<HNF> start)
        {
            var copies = new HNF[2];
            for (int i = 0; i < copies.Length; i++)
            {
                copies[i] = JOF.UA<HNF>(account.WF("progress"));
                copies[i].GI(config.Config.Logic, false);
                copies[i].TutorialsState.OnboardingTutorialState.QA();
                start?.Invoke(copies[i]);
            }
            object held = ((IDictionary)typeof(GameServer.Server).GetField("_accounts", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server))[account.WF("deviceId").HA];
            held.GetType().GetField("Progress").SetValue(held, copies[0]);
            held.GetType().GetField("BaseHash").SetValue(held, (int)JOF.PA(copies[0], false, null));
            return copies[1];
        }

        internal static void LogOut()
        {
            Pin.SetValue(null, Pinned);
            ScreenStackTests.Forget();
            HostLoop.Reset();
        }

        // Logged in, the player finds an open alliance another player founded, joins it, is refused
        // a second join, and leaves; the current alliance follows the server's answers.
        [Fact]
        public void APlayerJoinsAnOpenAllianceAndLeavesIt()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    var founder = GameServerTests.Connect(server);
                    GameServerTests.AskTree(founder, GameServerTests.Registration());
                    GameServerTests.Ask<CreateAllianceResponse>(founder, new CreateAllianceRequest { Name = "Wolves", Description = "", SymbolId = "wolf" });
                    LogIn(server);

                    TQA alliances = Object.FindObjectOfType<TQA>();
                    List<PlayerAllianceData> recommended = null;
                    alliances.KPF(list => recommended = list);
                    RunUntil(() => recommended != null);
                    PlayerAllianceData wolves = Assert.Single(recommended);
                    Assert.False(alliances.JZF);

                    PlayerAllianceData joined = null;
                    alliances.EPF(wolves, alliance => joined = alliance, error => Assert.Fail(error));
                    RunUntil(() => joined != null);
                    Assert.Same(joined, alliances.CurrentAlliance);
                    Assert.Equal(wolves.Id, joined.Id);
                    Assert.Equal(AllianceRank.Member, joined.Rank);
                    Assert.Equal(2, joined.MembersCount);
                    // The change refetched the members.
                    List<AllianceMemberData> members = null;
                    alliances.UZF(list => members = list);
                    RunUntil(() => members != null);
                    Assert.Equal(2, members.Count);

                    string refused = null;
                    alliances.EPF(wolves, alliance => Assert.Fail("joined twice"), error => refused = error);
                    RunUntil(() => refused != null);
                    Assert.Equal(AcceptJoinAllianceRequest.AlreadyInAllianceError, refused);
                    Assert.Same(joined, alliances.CurrentAlliance);

                    bool? changed = null;
                    alliances.MN += change => changed = change;
                    alliances.YPF();
                    RunUntil(() => changed != null);
                    Assert.True(changed.Value);
                    Assert.False(alliances.JZF);
                    founder.Close();
                }
                finally
                {
                    LogOut();
                }
            }
        }

        // A player who founds an alliance reads in its chat channel that another player joined,
        // and its own alliance line; a global line goes to the global channel.
        [Fact]
        public void TheAllianceChatCarriesTheMembersEventsAndLines()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = LogIn(server);
                    RunUntil(() => connection.NJJ);
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    PlayerAllianceData founded = null;
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.Open, alliance => founded = alliance, error => Assert.Fail(error));
                    RunUntil(() => founded != null);
                    Assert.Equal(AllianceRank.Leader, founded.Rank);

                    var other = GameServerTests.Connect(server);
                    GameServerTests.AskTree(other, GameServerTests.Registration());
                    GameServerTests.Ask<UpdateAllianceResponse>(other, new JoinAllianceRequest { AllianceId = founded.Id });
                    UFF chat = Object.FindObjectOfType<UFF>();
                    RunUntil(() => chat.QYA.Count == 1);
                    Assert.Equal(ChatMessageType.System, chat.QYA[0].Z);
                    Assert.Equal("alliance.chat.join", chat.QYA[0].EA.I);
                    // The event told of the join, and the alliance data of the new count.
                    RunUntil(() => alliances.CurrentAlliance.MembersCount == 2);

                    chat.YOI("hello");
                    RunUntil(() => chat.QYA.Count == 2);
                    Assert.Equal(ChatMessageType.User, chat.QYA[1].Z);
                    Assert.Equal(connection.PlayerId, chat.QYA[1].AA);
                    chat.GOI("hi");
                    RunUntil(() => chat.LYA.Count == 1);
                    Assert.Equal(ChatChannel.Global, chat.LYA[0].I);
                    Assert.Equal(2, chat.QYA.Count);
                    other.Close();
                }
                finally
                {
                    LogOut();
                }
            }
        }

        // Another player asks to join the invitation-only alliance the client founded: the
        // client's alliance chat holds the request, whose acceptance makes the player a member. The
        // leader promotes it to elder and demotes it twice, which puts it out; the player's
        // profile, as the server answers it, follows each step.
        [Fact]
        public void TheLeaderAcceptsARequestToJoinThenPromotesAndPutsOutTheMember()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                server.Start();
                try
                {
                    ServerConnection connection = LogIn(server);
                    TQA alliances = Object.FindObjectOfType<TQA>();
                    PlayerAllianceData founded = null;
                    alliances.JPF("Wolves", "", "wolf", 0, AllianceType.InviteOnly, alliance => founded = alliance, error => Assert.Fail(error));
                    RunUntil(() => founded != null);
                    var other = GameServerTests.Connect(server);
                    string asker = GameServerTests.AskTree(other, GameServerTests.Registration()).WF("playerId").HA;
                    GameServerTests.Ask<AllianceAckResponse>(other, new RequestJoinAllianceRequest { AllianceId = founded.Id, Message = "hi" });
                    UFF chat = Object.FindObjectOfType<UFF>();
                    RunUntil(() => chat.QYA.Exists(line => line.Z == ChatMessageType.PendingJoinRequest && line.IA == asker));

                    bool done = false;
                    alliances.VZF(asker, () => done = true, error => Assert.Fail(error));
                    RunUntil(() => done);
                    Assert.Equal(2, alliances.CurrentAlliance.MembersCount);
                    // The leader's member list, fetched when it founded the alliance, shows the
                    // new member at once.
                    int listed = 0;
                    RunUntil(() => { alliances.UZF(list => listed = list.Count); return listed == 2; });
                    ClientEnemyData Profile()
                    {
                        ClientEnemyData info = null;
                        connection.OEJ<GetPlayerInfoRequest, GetPlayerInfoResponse>(new GetPlayerInfoRequest { PlayerId = asker }, response => info = response.PlayerInfo);
                        RunUntil(() => info != null);
                        return info;
                    }
                    ClientEnemyData member = Profile();
                    Assert.Equal(AllianceRank.Member, member.AllianceMembership.Rank);
                    done = false;
                    alliances.PZF(member, () => done = true, error => Assert.Fail(error));
                    RunUntil(() => done);
                    member = Profile();
                    Assert.Equal(AllianceRank.Elder, member.AllianceMembership.Rank);
                    for (int step = 0; step < 2; step++)
                    {
                        done = false;
                        alliances.DZF(member, () => done = true, error => Assert.Fail(error));
                        RunUntil(() => done);
                        member = Profile();
                    }
                    Assert.Null(member.AllianceMembership);
                    other.Close();
                }
                finally
                {
                    LogOut();
                }
            }
        }

        [Fact]
        public void RanksStepUpAndDownWithinTheLadder()
        {
            Assert.Equal(AllianceRank.Elder, WPF.Z(AllianceRank.Member));
            Assert.Equal(AllianceRank.Leader, WPF.Z(AllianceRank.Leader));
            Assert.Equal(AllianceRank.Coleader, WPF.AA(AllianceRank.Leader));
            Assert.Equal(AllianceRank.Member, WPF.AA(AllianceRank.Member));
        }

        [Fact]
        public void OnlyHigherRanksMayPromoteDemoteAndEdit()
        {
            Assert.True(WPF.KA(AllianceRank.Elder, AllianceRank.Member));
            Assert.False(WPF.KA(AllianceRank.Member, AllianceRank.Member));
            Assert.False(WPF.KA(AllianceRank.Coleader, AllianceRank.Leader));

            Assert.True(WPF.I(AllianceRank.Coleader, AllianceRank.Member));
            Assert.False(WPF.I(AllianceRank.Coleader, AllianceRank.Elder));
            Assert.True(WPF.I(AllianceRank.Leader, AllianceRank.Coleader));

            Assert.True(WPF.FA(AllianceRank.Coleader));
            Assert.False(WPF.FA(AllianceRank.Elder));
        }
    }
}
