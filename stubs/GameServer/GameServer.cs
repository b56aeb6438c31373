// Stand-in of the game server (main service and chat service) for the client's KUF /
// TcpServerConnection: one loopback port, the protocol line "v47a" (main) or "chat/v10c" (chat)
// answered "ok", then frames of a 4-byte little-endian length and the game's binary JSON (GTF out,
// HTF in), each message named by its Frame. Accounts, progress documents, alliances and chat
// members are kept in memory only. With --tls the socket is wrapped in a TLS server with a key made at start;
// the client's key pin refuses it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using A;
using GameLogic.Alliance;
using Networking.Main;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Crypto.Tls;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;
using ChatMessages = Networking.Chat;
using BigInteger = Org.BouncyCastle.Math.BigInteger;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        private sealed class Account
        {
            public string DeviceId;
            public string AuthToken;
            public string PublicId;
            public string PlayerId;
            public HNF Progress;
            public int Version;
            public int BaseHash;
            public Alliance Alliance;
            public AllianceRank Rank;
            // Sent and not yet applied by the client, by id.
            public readonly Dictionary<string, ZNF> Pending = new Dictionary<string, ZNF>();
        }

        private sealed class Alliance
        {
            public YPF Data;
            public readonly List<Account> Members = new List<Account>();
        }

        private sealed class Client
        {
            public Stream Stream;
            public Account Account;
            public bool Chat;
        }

        private sealed class KeyServer : DefaultTlsServer
        {
            private readonly Certificate certificate;
            private readonly AsymmetricKeyParameter privateKey;

            public KeyServer(Certificate certificate, AsymmetricKeyParameter privateKey)
            {
                this.certificate = certificate;
                this.privateKey = privateKey;
            }

            protected override int[] GetCipherSuites()
            {
                return new[] { CipherSuite.TLS_RSA_WITH_AES_128_GCM_SHA256, CipherSuite.TLS_RSA_WITH_AES_128_CBC_SHA };
            }

            protected override TlsEncryptionCredentials GetRsaEncryptionCredentials()
            {
                return new DefaultTlsEncryptionCredentials(mContext, certificate, privateKey);
            }
        }

        public const string MainProtocol = "v47a";
        public const string ChatProtocol = "chat/v10c";
        private const int MaxFrameIn = 65536;
        private const int MaxFrameOut = 131072;

        private readonly object _lock = new object();
        private readonly DDF _config;
        private readonly TcpListener _listener;
        private readonly Dictionary<string, Account> _accounts = new Dictionary<string, Account>();
        private readonly List<Client> _clients = new List<Client>();
        private readonly Dictionary<int, Alliance> _alliances = new Dictionary<int, Alliance>();
        private int _lastAllianceId;
        private readonly Random _random = new Random();
        private Certificate _certificate;
        private AsymmetricKeyParameter _privateKey;
        private volatile bool _stopped;

        /// <summary>
        /// The config (with its game logic config) is what registration and login hand out and
        /// what new progress is made from; without one, registration is refused.
        /// </summary>
        public Server(int port, DDF config, bool tls)
        {
            _config = config;
            if (tls)
            {
                MakeKey();
            }
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Dispose()
        {
            _stopped = true;
            _listener.Stop();
            lock (_lock)
            {
                foreach (Client client in _clients)
                {
                    client.Stream.Dispose();
                }
                _clients.Clear();
            }
        }

        private static long Now
        {
            get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); }
        }

        private void MakeKey()
        {
            var keys = new RsaKeyPairGenerator();
            keys.Init(new KeyGenerationParameters(new SecureRandom(), 2048));
            AsymmetricCipherKeyPair pair = keys.GenerateKeyPair();
            var generator = new X509V3CertificateGenerator();
            var name = new X509Name("CN=game-api.example");
            generator.SetSerialNumber(BigInteger.One);
            generator.SetIssuerDN(name);
            generator.SetSubjectDN(name);
            generator.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            generator.SetNotAfter(DateTime.UtcNow.AddYears(1));
            generator.SetPublicKey(pair.Public);
            var certificate = generator.Generate(new Asn1SignatureFactory("SHA256WITHRSA", pair.Private));
            _certificate = new Certificate(new[] { X509CertificateStructure.GetInstance(certificate.GetEncoded()) });
            _privateKey = pair.Private;
        }

        private void AcceptLoop()
        {
            while (!_stopped)
            {
                TcpClient tcp;
                try
                {
                    tcp = _listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                new Thread(() => Serve(tcp)) { IsBackground = true }.Start();
            }
        }

        private void Serve(TcpClient tcp)
        {
            var client = new Client();
            try
            {
                tcp.NoDelay = true;
                Stream stream = tcp.GetStream();
                if (_certificate != null)
                {
                    var protocol = new TlsServerProtocol(stream, new SecureRandom());
                    protocol.Accept(new KeyServer(_certificate, _privateKey));
                    stream = protocol.Stream;
                }
                client.Stream = stream;
                string line = ReadLine(stream);
                if (line != MainProtocol && line != ChatProtocol)
                {
                    WriteLine(stream, "UnsupportedProtocol");
                    return;
                }
                client.Chat = line == ChatProtocol;
                lock (_lock)
                {
                    _clients.Add(client);
                }
                WriteLine(stream, "ok");
                var reader = new BinaryReader(stream);
                while (!_stopped)
                {
                    int length = reader.ReadInt32();
                    if (length < 0 || length > MaxFrameIn)
                    {
                        Console.WriteLine("Invalid frame size " + length);
                        return;
                    }
                    byte[] body = reader.ReadBytes(length);
                    if (body.Length != length)
                    {
                        return;
                    }
                    NXF message = new HTF().AA(new BinaryReader(new MemoryStream(body)), length);
                    lock (_lock)
                    {
                        if (client.Chat)
                        {
                            HandleChat(client, JOF.UA<ChatMessages.ClientToServerMessage>(message));
                        }
                        else
                        {
                            HandleMain(client, JOF.UA<ClientToServerMessage>(message));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (!_stopped && !(ex is EndOfStreamException))
                {
                    Console.WriteLine("Connection closed: " + (ex is IOException ? ex.Message : ex.ToString()));
                }
            }
            finally
            {
                lock (_lock)
                {
                    _clients.Remove(client);
                }
                tcp.Close();
            }
        }

        private static string ReadLine(Stream stream)
        {
            var line = new StringBuilder();
            while (true)
            {
                int b = stream.ReadByte();
                if (b == -1 || b == '\n')
                {
                    break;
                }
                if (line.Length >= 127)
                {
                    throw new IOException("Too long protocol line");
                }
                line.Append((char)b);
            }
            return line.ToString().TrimEnd('\r');
        }

        private static void WriteLine(Stream stream, string line)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(line + "\n");
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static void Send(Client client, object message)
        {
            var buffer = new byte[MaxFrameOut + 4];
            int length = new GTF().Z(buffer, 4, JOF.DA(message, null));
            buffer[0] = (byte)length;
            buffer[1] = (byte)(length >> 8);
            buffer[2] = (byte)(length >> 16);
            buffer[3] = (byte)(length >> 24);
            client.Stream.Write(buffer, 0, length + 4);
            client.Stream.Flush();
        }

        private string NewId(int bytes)
        {
            var data = new byte[bytes];
            RandomNumberGenerator.Fill(data);
            return Convert.ToHexString(data).ToLowerInvariant();
        }

        private Account FindAccount(string deviceId, string authToken)
        {
            Account account;
            if (deviceId == null || !_accounts.TryGetValue(deviceId, out account) || account.AuthToken != authToken)
            {
                return null;
            }
            return account;
        }

        private void HandleMain(Client client, ClientToServerMessage message)
        {
            Console.WriteLine("main <- " + message.Frame);
            if (message is PingRequest)
            {
                Send(client, new PingResponse());
                return;
            }
            if (message is RegistrationRequest)
            {
                // The answer must carry a config and a new progress, both made from the config.
                if (_config == null || _config.Config == null || _config.Config.Logic == null)
                {
                    Send(client, new ErrorResponse("NoConfig", message));
                    return;
                }
                var account = new Account
                {
                    DeviceId = NewId(16),
                    AuthToken = NewId(32),
                    PublicId = NewId(4),
                    PlayerId = NewId(12)
                };
                account.Progress = new HNF(_config.Config.Logic, Now, UUF.FA(_random.Next()));
                account.BaseHash = (int)JOF.PA(account.Progress, false, null);
                _accounts.Add(account.DeviceId, account);
                client.Account = account;
                Send(client, new RegistrationResponse(account.DeviceId, account.AuthToken, account.PublicId, _config, Now, account.Progress, account.PlayerId));
                return;
            }
            var login = message as LoginRequest;
            if (login != null)
            {
                Account account = FindAccount(login.DeviceId, login.AuthToken);
                if (account == null)
                {
                    Send(client, new ErrorResponse("InvalidAuthToken", message));
                    return;
                }
                client.Account = account;
                // The config is sent again only when the client holds another one.
                Send(client, new LoginResponse(Now, account.PlayerId, _config != null && _config.ConfigId != login.ConfigId ? _config : null));
                if (account.Alliance != null)
                {
                    Send(client, new UpdateAllianceDataNotification(View(account.Alliance, account)));
                }
                return;
            }
            if (client.Account == null)
            {
                Send(client, new ErrorResponse("NotLoggedIn", message));
                return;
            }
            Account player = client.Account;
            if (message is GetProgressRequest)
            {
                player.BaseHash = (int)JOF.PA(player.Progress, false, null);
                Send(client, new GetProgressResponse(player.Version, player.Progress));
                return;
            }
            var update = message as UpdateProgressRequest;
            if (update != null)
            {
                var pending = new List<ZNF>();
                Send(client, Update(player, update, pending));
                if (pending.Count > 0)
                {
                    Send(client, new PendingOperationsNotification(pending));
                }
                return;
            }
            var events = message as ClientEventsRequest;
            if (events != null)
            {
                Console.WriteLine((events.Events != null ? events.Events.Count : 0) + " client events from " + player.PlayerId);
                Send(client, new ClientEventsResponse());
                return;
            }
            if (message is ConflictDetailsRequest)
            {
                return;
            }
            var name = message as CheckPlayerNameRequest;
            if (name != null)
            {
                // A name of 3 to 24 characters is accepted as sent.
                string length = name.Name.Length < 3 ? CheckPlayerNameResponse.ErrorTooShort : name.Name.Length > 24 ? CheckPlayerNameResponse.ErrorTooLong : null;
                Send(client, new CheckPlayerNameResponse(name.Name, length));
                return;
            }
            var leaderboard = message as GetLeaderboardRequest;
            if (leaderboard != null)
            {
                // No friends are kept: a friends board holds the player alone.
                List<Account> ranked = leaderboard.FriendsOnly ? new List<Account> { player } : Ranking();
                var top = new List<SPF>();
                for (int i = 0; i < ranked.Count && i < 100; i++)
                {
                    top.Add(Member(ranked[i]));
                }
                Send(client, new LeaderboardResponse(top, ranked.IndexOf(player) + 1, leaderboard.FriendsOnly));
                return;
            }
            if (HandleAlliance(client, player, message))
            {
                return;
            }
            Send(client, new ErrorResponse("Unsupported", message));
        }

        // A player who has not played PvP yet holds -1 trophies, which counts as none.
        private static int Trophies(Account account)
        {
            return Math.Max(0, account.Progress.Trophies);
        }

        /// <summary>
        /// All players, most trophies first.
        /// </summary>
        private List<Account> Ranking()
        {
            var ranked = new List<Account>(_accounts.Values);
            ranked.Sort((a, b) => Trophies(b).CompareTo(Trophies(a)));
            return ranked;
        }

        /// <summary>
        /// A player's profile as others see it: its place in the ranking, its alliance with its
        /// rank there, and its defence team.
        /// </summary>
        private MNF Info(Account account)
        {
            HeroesState heroes = account.Progress.HeroesState;
            Alliance alliance = account.Alliance;
            return new MNF
            {
                Id = account.PlayerId, Name = account.Progress.ProfileState.Name, AvatarId = account.Progress.ProfileState.AvatarId,
                XpLevel = account.Progress.DA.XpLevel, Trophies = account.Progress.Trophies, DefenseTeamPower = heroes.DefenseTeamPower,
                RankingPosition = Ranking().IndexOf(account) + 1,
                AllianceMembership = alliance != null ? new OPF(alliance.Data.Id, alliance.Data.Name, alliance.Data.SymbolId, account.Rank) : null,
                Team = heroes.GetTeamDefinitions(heroes.DefenseTeamId)
            };
        }

        private static SPF Member(Account account)
        {
            return new SPF
            {
                Id = account.PlayerId, Name = account.Progress.ProfileState.Name, AvatarId = account.Progress.ProfileState.AvatarId,
                XpLevel = account.Progress.DA.XpLevel, Trophies = account.Progress.Trophies, Rank = account.Rank,
                AllianceMembership = account.Alliance != null ? new OPF(account.Alliance.Data.Id, account.Alliance.Data.Name, account.Alliance.Data.SymbolId, account.Rank) : null
            };
        }

        /// <summary>
        /// The alliance as the given member sees it: with that member's rank and the count and
        /// trophies of its members now.
        /// </summary>
        private static YPF View(Alliance alliance, Account viewer)
        {
            YPF view = alliance.Data.I();
            view.MembersCount = alliance.Members.Count;
            view.Trophies = 0;
            foreach (Account member in alliance.Members)
            {
                view.Trophies += Trophies(member);
            }
            view.Rank = viewer != null && viewer.Alliance == alliance ? viewer.Rank : AllianceRank.Member;
            return view;
        }

        private List<YPF> Alliances(Func<Alliance, bool> filter, Account viewer)
        {
            var list = new List<YPF>();
            foreach (Alliance alliance in _alliances.Values)
            {
                if (filter(alliance))
                {
                    list.Add(View(alliance, viewer));
                }
            }
            list.Sort((a, b) => b.Trophies.CompareTo(a.Trophies));
            return list;
        }

        /// <summary>
        /// Tells the other members of a join or leave as an alliance event, with the alliance as
        /// each of them sees it now.
        /// </summary>
        private void Notify(Alliance alliance, Account source, string type)
        {
            var events = new List<UPF> { new UPF(Now, type, Member(source)) };
            foreach (Client other in _clients.ToArray())
            {
                if (!other.Chat && other.Account != null && other.Account != source && other.Account.Alliance == alliance)
                {
                    try
                    {
                        Send(other, new UpdateAllianceEventsNotification(events));
                        Send(other, new UpdateAllianceDataNotification(View(alliance, other.Account)));
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        private bool HandleAlliance(Client client, Account player, ClientToServerMessage message)
        {
            if (message is GetRecommendedAlliancesRequest)
            {
                // Open alliances the player may join by trophies.
                Send(client, new GetAlliancesResponse(Alliances(a => a != player.Alliance && a.Data.Type == AllianceType.Open && a.Data.TrophyRequirement <= Trophies(player), player)));
                return true;
            }
            if (message is GetTopAlliancesRequest)
            {
                Send(client, new GetAlliancesResponse(Alliances(a => true, player)));
                return true;
            }
            var search = message as SearchAlliancesRequest;
            if (search != null)
            {
                string text = search.SearchString ?? "";
                Send(client, new GetAlliancesResponse(Alliances(a => a.Data.Name.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0, player)));
                return true;
            }
            var members = message as GetAllianceMembersRequest;
            if (members != null)
            {
                Alliance alliance;
                var list = new List<SPF>();
                if (_alliances.TryGetValue(members.AllianceId, out alliance))
                {
                    list = alliance.Members.ConvertAll(Member);
                }
                Send(client, new GetAllianceMembersResponse(members.AllianceId, list));
                return true;
            }
            var create = message as CreateAllianceRequest;
            var join = message as JoinAllianceRequest;
            if ((create != null || join != null) && player.Alliance != null)
            {
                Send(client, new ErrorResponse(AcceptJoinAllianceRequest.AlreadyInAllianceError, message));
                return true;
            }
            if (create != null)
            {
                var alliance = new Alliance
                {
                    Data = new YPF
                    {
                        Id = ++_lastAllianceId, Name = create.Name, Description = create.Description, SymbolId = create.SymbolId,
                        LeaderName = player.Progress.ProfileState.Name, TrophyRequirement = create.RequiredTrophiesToJoin, Type = create.Type,
                        CanAttackTitan = true
                    }
                };
                _alliances.Add(alliance.Data.Id, alliance);
                player.Alliance = alliance;
                player.Rank = AllianceRank.Leader;
                alliance.Members.Add(player);
                Send(client, new CreateAllianceResponse(View(alliance, player)));
                return true;
            }
            if (join != null)
            {
                Alliance alliance;
                if (!_alliances.TryGetValue(join.AllianceId, out alliance))
                {
                    Send(client, new ErrorResponse("NoSuchAlliance", message));
                    return true;
                }
                if (alliance.Data.Type != AllianceType.Open || alliance.Data.TrophyRequirement > Trophies(player))
                {
                    Send(client, new ErrorResponse("CannotJoin", message));
                    return true;
                }
                player.Alliance = alliance;
                player.Rank = AllianceRank.Member;
                alliance.Members.Add(player);
                Send(client, new UpdateAllianceResponse(View(alliance, player)));
                Notify(alliance, player, "join");
                return true;
            }
            if (message is LeaveAllianceRequest)
            {
                Alliance alliance = player.Alliance;
                if (alliance == null)
                {
                    Send(client, new ErrorResponse("NotInAlliance", message));
                    return true;
                }
                alliance.Members.Remove(player);
                player.Alliance = null;
                player.Rank = AllianceRank.Member;
                if (alliance.Members.Count == 0)
                {
                    _alliances.Remove(alliance.Data.Id);
                }
                else if (alliance.Members.TrueForAll(m => m.Rank != AllianceRank.Leader))
                {
                    // A leader who leaves hands the alliance to the member who joined first.
                    alliance.Members[0].Rank = AllianceRank.Leader;
                    alliance.Data.LeaderName = alliance.Members[0].Progress.ProfileState.Name;
                }
                Send(client, new UpdateAllianceDataNotification(null));
                Notify(alliance, player, "leave");
                return true;
            }
            var info = message as GetPlayerInfoRequest;
            if (info != null)
            {
                Account other = null;
                foreach (Account account in _accounts.Values)
                {
                    if (account.PlayerId == info.PlayerId)
                    {
                        other = account;
                    }
                }
                Send(client, other != null ? (ServerToClientMessage)new GetPlayerInfoResponse(Info(other)) : new ErrorResponse("NoSuchPlayer", message));
                return true;
            }
            return false;
        }

        /// <summary>
        /// Another player, picked at random, as an opponent: its profile and defence team, a
        /// tenth of its food and iron as loot. Trophies at stake: 10 for a win and 10 for a
        /// defeat, each moved by a tenth of the trophies the opponent holds over the player (or
        /// under), at least 1. None when there is no other player.
        /// </summary>
        private HBF Opponent(Account player)
        {
            var others = new List<Account>(_accounts.Values);
            others.Remove(player);
            if (others.Count == 0)
            {
                return null;
            }
            Account other = others[_random.Next(others.Count)];
            MNF info = Info(other);
            int gap = (Trophies(other) - Trophies(player)) / 10;
            return new HBF(info.Id, info.Name, info.AvatarId, info.XpLevel, Trophies(other), info.RankingPosition, info.DefenseTeamPower, info.Team,
                Math.Max(1, 10 + gap), Math.Max(1, 10 - gap), other.Progress.Food / 10, other.Progress.Iron / 10, info.AllianceMembership);
        }

        /// <summary>
        /// The attacker's result of a PvP battle: a win takes the opponent's trophies on a win and
        /// its loot, a defeat loses its trophies on a defeat, no more than the player holds.
        /// </summary>
        private QEI Result(HNF attacker, HBF opponent, bool won)
        {
            int trophies = Math.Max(0, attacker.Trophies);
            int delta = won ? opponent.TrophiesOnWin : -Math.Min(opponent.TrophiesOnDefeat, trophies);
            var enemy = new VNF(opponent.Id, opponent.Name, opponent.AvatarId, opponent.XpLevel, opponent.Trophies, opponent.DefenseTeamPower);
            return new QEI(NewId(8), trophies + delta,
                new DEI(Now, enemy, delta, won ? opponent.FoodLoot : 0, won ? opponent.IronLoot : 0, false, false));
        }

        /// <summary>
        /// The operations are applied in order, each to a copy of the progress moved to the
        /// operation's time; the copy's hash must then be the operation's hash, which the client
        /// takes from its progress after the operation. The first one that does not fit (or
        /// throws) ends the update with the progress as the server holds it. A request for an
        /// opponent is answered with one; a finished PvP battle adds its result to the pending
        /// operations sent after the answer.
        /// </summary>
        private ServerToClientMessage Update(Account player, UpdateProgressRequest update, List<ZNF> pending)
        {
            if (update.BaseVersion != player.Version || update.BaseHash != player.BaseHash)
            {
                return new UpdateProgressConflictResponse(UpdateProgressReason.FastForward, player.Version, player.Progress, Now);
            }
            var results = new List<OperationResponse>();
            foreach (DNF operation in update.Operations ?? new List<DNF>())
            {
                string refusal = null;
                OperationResponse result = AckResponse.Ack;
                QEI pvpResult = null;
                HNF next = JOF.UA<HNF>(new NXF(JOF.DA(player.Progress, null).BF(false), -2, false, false));
                var apply = operation as ApplyPendingOperationsOperation;
                var finish = operation as VVF;
                try
                {
                    next.GI(_config.Config.Logic, false);
                    if (operation.Time > next.Time)
                    {
                        next.WI(operation.Time);
                    }
                    if (apply != null)
                    {
                        // Only the ids come: the operations are the ones sent.
                        apply.Operations = apply.OperationIds.ConvertAll(id => player.Pending[id]);
                    }
                    // The battle's result is not sent: the state replays it from the actions.
                    RBF pvp = null;
                    if (finish != null)
                    {
                        finish.KA = _config.Config.Logic;
                        pvp = next.XF.BattleData as RBF;
                    }
                    // The client applied it with the same result: any result is kept.
                    next.EI(operation);
                    var request = operation as NVF;
                    if (request != null)
                    {
                        // Kept where the client keeps the opponent it is answered, for the battle.
                        HBF opponent = Opponent(player);
                        if (request.OutpostId != null)
                        {
                            next.XF.HA(request.OutpostId, opponent);
                        }
                        else
                        {
                            next.XF.RaidOpponent = opponent;
                        }
                        result = new OpponentDataResponse(opponent);
                    }
                    if (pvp != null)
                    {
                        pvpResult = Result(next, pvp.OpponentData, ((MZF)finish.AA).Z);
                    }
                    if ((int)JOF.PA(next, false, null) != operation.Hash)
                    {
                        refusal = "progress hash differs";
                    }
                }
                catch (Exception ex)
                {
                    refusal = ex.Message;
                }
                if (refusal != null)
                {
                    Console.WriteLine(operation.OperationType + " not applied: " + refusal);
                    player.Version += results.Count;
                    player.BaseHash = (int)JOF.PA(player.Progress, false, null);
                    return new UpdateProgressConflictResponse(UpdateProgressReason.StateConflict, player.Version, player.Progress, Now);
                }
                player.Progress = next;
                results.Add(result);
                player.BaseHash = operation.Hash;
                if (apply != null)
                {
                    apply.OperationIds.ForEach(id => player.Pending.Remove(id));
                }
                if (pvpResult != null)
                {
                    player.Pending.Add(pvpResult.Id, pvpResult);
                    pending.Add(pvpResult);
                }
            }
            player.Version += results.Count;
            return new UpdateProgressOkResponse(results);
        }

        private void HandleChat(Client client, ChatMessages.ClientToServerMessage message)
        {
            Console.WriteLine("chat <- " + message.Frame);
            if (message is ChatMessages.PingRequest)
            {
                Send(client, new ChatMessages.PingResponse());
                return;
            }
            var login = message as ChatMessages.LoginRequest;
            if (login != null)
            {
                client.Account = FindAccount(login.DeviceId, login.AuthToken);
                if (client.Account == null)
                {
                    Send(client, new ChatMessages.ErrorResponse("InvalidAuthToken"));
                    return;
                }
                Send(client, new ChatMessages.AckResponse(login.Frame));
                return;
            }
            if (client.Account == null)
            {
                Send(client, new ChatMessages.ErrorResponse("NotLoggedIn"));
                return;
            }
            if (message is ChatMessages.RefreshAvatarRequest)
            {
                Send(client, new ChatMessages.AckResponse(message.Frame));
                return;
            }
            var chat = message as ChatMessages.ClientChatRequest;
            if (chat != null)
            {
                ProfileState profile = client.Account.Progress.ProfileState;
                Alliance alliance = chat.IsAlliance ? client.Account.Alliance : null;
                var line = new ChatMessages.ServerChatRequest(Now, profile.Name, client.Account.PlayerId, profile.AvatarId, chat.Text, alliance != null ? alliance.Data.Id : 0, false);
                // An alliance line reaches the members of the sender's alliance only.
                foreach (Client other in _clients.ToArray())
                {
                    if (other.Chat && other.Account != null && (!chat.IsAlliance || (alliance != null && other.Account.Alliance == alliance)))
                    {
                        try
                        {
                            Send(other, line);
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                return;
            }
            Send(client, new ChatMessages.ErrorResponse("Unsupported"));
        }
    }

    public static class Program
    {
        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [--tls] [--config <config.json>]");
                return 2;
            }
            bool tls = false;
            DDF config = null;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--tls")
                {
                    tls = true;
                }
                else if (args[i] == "--config" && i + 1 < args.Length)
                {
                    config = JOF.UA<DDF>(new NXF(File.ReadAllText(args[++i]), -2, false, true));
                }
                else
                {
                    Console.Error.WriteLine("unknown argument " + args[i]);
                    return 2;
                }
            }
            using (var server = new Server(port, config, tls))
            {
                server.Start();
                Console.WriteLine("Game server on 127.0.0.1:" + server.Port + (tls ? " (TLS)" : "") + (config == null ? ", no config" : ", config " + config.ConfigId));
                var stop = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) =>
                {
                    e.Cancel = true;
                    stop.Set();
                };
                stop.WaitOne();
            }
            return 0;
        }
    }
}
