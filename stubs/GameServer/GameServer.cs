// Stand-in of the game server (main service and chat service) for the client's ServerConnection /
// TcpServerConnection: one loopback port, the protocol line "v47a" (main) or "chat/v10c" (chat)
// answered "ok", then frames of a 4-byte little-endian length and the game's binary JSON (GTF out,
// HTF in), each message named by its Frame. Accounts, progress documents, the quest lines running
// for each player, alliances (Alliances.cs) and chat members are kept in memory only; mails come
// from a file. With --tls the socket is wrapped in a TLS server with a key made at start; the
// client's key pin refuses it.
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
using GameLogic.Inbox;
using GameLogic.Quests;
using GameLogicSupport.Json;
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
    public sealed partial class Server : IDisposable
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
            public readonly Dictionary<string, PendingOperation> Pending = new Dictionary<string, PendingOperation>();
            // The quest lines running for the player, the seasonal lines it was given and the
            // mails of the file it was sent (by their place in the file).
            public readonly List<ActiveQuestLine> Quests = new List<ActiveQuestLine>();
            public readonly HashSet<string> SeasonalLines = new HashSet<string>();
            public readonly HashSet<int> Mails = new HashSet<int>();
        }

        /// <summary>
        /// A mail of the mail file: to a player (its id or name; every player when left out), with
        /// gifts or none.
        /// </summary>
        public sealed class Mail
        {
            [Json(Optional = true)] public string To;
            [Json] public string Title;
            [Json] public string Body;
            [Json(Optional = true)] public List<CatalogueEntity> Gifts;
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
        private int _lastQuestId;
        private int _lastTitanId;
        private List<Mail> _mails = new List<Mail>();
        private readonly Random _random = new Random();
        private Certificate _certificate;
        private AsymmetricKeyParameter _privateKey;
        private volatile bool _stopped;

        /// <summary>
        /// The config (with its game logic config) is what registration and login hand out and
        /// what new progress is made from; without one, registration is refused. The mail file, a
        /// JSON list of mails, is read once here.
        /// </summary>
        public Server(int port, DDF config, bool tls, string mailFile = null)
        {
            _config = config;
            if (mailFile != null)
            {
                _mails = JOF.UA<List<Mail>>(new NXF(File.ReadAllText(mailFile), -2, false, true));
            }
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
                account.Progress = SetUp(account.Progress);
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
                // The alliance is seen before the link counts as the player's: what the titan's
                // hunt brought while the player was away comes with the other pending operations.
                PlayerAllianceData alliance = account.Alliance != null ? View(account.Alliance, account) : null;
                client.Account = account;
                // A client's start sets up the progress it saved, as this one is.
                account.Progress = SetUp(account.Progress);
                // The config is sent again only when the client holds another one.
                Send(client, new LoginResponse(Now, account.PlayerId, _config != null && _config.ConfigId != login.ConfigId ? _config : null));
                if (alliance != null)
                {
                    Send(client, new UpdateAllianceDataNotification(alliance));
                }
                DeliverMail(account);
                SendPending(client, account);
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
                player.Progress = SetUp(player.Progress);
                SendPending(client, player);
                return;
            }
            var update = message as UpdateProgressRequest;
            if (update != null)
            {
                var after = new List<Action>();
                ServerToClientMessage answer = Update(player, update, after);
                Send(client, answer);
                if (answer is UpdateProgressConflictResponse)
                {
                    SendPending(client, player);
                }
                after.ForEach(action => action());
                return;
            }
            if (message is GetActiveQuestsRequest)
            {
                Send(client, new GetActiveQuestsResponse(ActiveQuests(player)));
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
                // A name of 3 to 24 characters that no other player holds (in any case) is
                // accepted as sent.
                string error = name.Name.Length < 3 ? CheckPlayerNameResponse.ErrorTooShort : name.Name.Length > 24 ? CheckPlayerNameResponse.ErrorTooLong : null;
                foreach (Account other in _accounts.Values)
                {
                    if (other != player && string.Equals(other.Progress.ProfileState.Name, name.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        error = "taken";
                    }
                }
                Send(client, new CheckPlayerNameResponse(name.Name, error));
                return;
            }
            var report = message as ReportPlayerRequest;
            if (report != null)
            {
                // A report is logged for whoever runs the stand-in.
                Console.WriteLine("report from " + player.PlayerId + ": player " + report.PlayerId + ", message of " + report.MessageTime + (report.ChatRoom != null ? " in " + report.ChatRoom : "") + (report.AllianceId != 0 ? " in alliance " + report.AllianceId : ""));
                Send(client, new ReportPlayerResponse());
                return;
            }
            var leaderboard = message as GetLeaderboardRequest;
            if (leaderboard != null)
            {
                // No friends are kept: a friends board holds the player alone.
                List<Account> ranked = leaderboard.FriendsOnly ? new List<Account> { player } : Ranking();
                var top = new List<AllianceMemberData>();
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
        private ClientEnemyData Info(Account account)
        {
            HeroesState heroes = account.Progress.HeroesState;
            Alliance alliance = account.Alliance;
            return new ClientEnemyData
            {
                Id = account.PlayerId, Name = account.Progress.ProfileState.Name, AvatarId = account.Progress.ProfileState.AvatarId,
                XpLevel = account.Progress.DA.XpLevel, Trophies = account.Progress.Trophies, DefenseTeamPower = heroes.DefenseTeamPower,
                RankingPosition = Ranking().IndexOf(account) + 1,
                AllianceMembership = alliance != null ? new OPF(alliance.Data.Id, alliance.Data.Name, alliance.Data.SymbolId, account.Rank) : null,
                Team = heroes.GetTeamDefinitions(heroes.DefenseTeamId)
            };
        }

        private static AllianceMemberData Member(Account account)
        {
            return new AllianceMemberData
            {
                Id = account.PlayerId, Name = account.Progress.ProfileState.Name, AvatarId = account.Progress.ProfileState.AvatarId,
                XpLevel = account.Progress.DA.XpLevel, Trophies = account.Progress.Trophies, Rank = account.Rank,
                AllianceMembership = account.Alliance != null ? new OPF(account.Alliance.Data.Id, account.Alliance.Data.Name, account.Alliance.Data.SymbolId, account.Rank) : null
            };
        }

        private Account Find(string playerId)
        {
            foreach (Account account in _accounts.Values)
            {
                if (account.PlayerId == playerId)
                {
                    return account;
                }
            }
            return null;
        }

        // Sends a message to each main link of the player, if it is online.
        private void Tell(Account account, ServerToClientMessage message)
        {
            foreach (Client other in _clients.ToArray())
            {
                if (!other.Chat && other.Account == account)
                {
                    try
                    {
                        Send(other, message);
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        // A pending operation is kept for the player until its client applies it, and sent to it
        // now if it is online.
        private void Deliver(Account account, PendingOperation operation)
        {
            account.Pending.Add(operation.Id, operation);
            Tell(account, new PendingOperationsNotification(new List<PendingOperation> { operation }));
        }

        // The pending operations again, once the client's progress was replaced by the server's
        // (login, full progress, conflict): what it applied before is gone with it.
        private static void SendPending(Client client, Account player)
        {
            if (player.Pending.Count > 0)
            {
                Send(client, new PendingOperationsNotification(new List<PendingOperation>(player.Pending.Values)));
            }
        }

        /// <summary>
        /// The mails of the file for the player (by its id or name, or for every player) that it
        /// was not sent yet, each kept as an IncomingMail pending operation: a gift mail when it
        /// has gifts, else a text mail.
        /// </summary>
        private void DeliverMail(Account player)
        {
            for (int i = 0; i < _mails.Count; i++)
            {
                Mail mail = _mails[i];
                if ((mail.To == null || mail.To == player.PlayerId || mail.To == player.Progress.ProfileState.Name) && player.Mails.Add(i))
                {
                    SFI letter = mail.Gifts != null && mail.Gifts.Count > 0 ? new RFI("mail" + i, Now, mail.Title, mail.Body, mail.Gifts) : (SFI)new XFI("mail" + i, Now, mail.Title, mail.Body);
                    var operation = new IncomingMailOperation(NewId(8), letter);
                    player.Pending.Add(operation.Id, operation);
                }
            }
        }

        /// <summary>
        /// The quest lines running for the player, each under its id (by which the player's state
        /// keeps its progress in it) until it expires: every seasonal line of the config, once and
        /// on no map position, and recurring lines up to the config's count, each of a rarity
        /// drawn by the config's chances (rare, uncommon, else common) on a free map position. A
        /// line runs for its duration from when it is handed out. None while quests are disabled.
        /// </summary>
        private List<ActiveQuestLine> ActiveQuests(Account player)
        {
            QuestConfig config = _config.Config.Logic.Quests;
            player.Quests.RemoveAll(quest => quest.ExpirationTime <= Now);
            if (!config.Enabled)
            {
                return new List<ActiveQuestLine>();
            }
            var recurring = new List<QuestLineConfig>();
            int running = 0;
            foreach (QuestLineConfig line in config.QuestLines.Values)
            {
                bool runs = player.Quests.Exists(quest => quest.QuestLineId == line.Id);
                if (line.Type >= QuestLineType.SeasonalEasy)
                {
                    if (player.SeasonalLines.Add(line.Id))
                    {
                        player.Quests.Add(new ActiveQuestLine(++_lastQuestId, line.Id, Now + line.Duration, -1));
                    }
                }
                else if (line.Type != QuestLineType.BuiltIn)
                {
                    running += runs ? 1 : 0;
                    if (!runs)
                    {
                        recurring.Add(line);
                    }
                }
            }
            for (; running < config.SimultaneousRecurringQuestsCount && recurring.Count > 0; running++)
            {
                int roll = _random.Next(1000);
                QuestLineType type = roll < config.RareQuestProbabilityPerMil ? QuestLineType.RecurringRare
                    : roll < config.RareQuestProbabilityPerMil + config.UncommonQuestProbabilityPerMil ? QuestLineType.RecurringUncommon : QuestLineType.RecurringCommon;
                List<QuestLineConfig> lines = recurring.FindAll(line => line.Type == type);
                lines = lines.Count > 0 ? lines : recurring;
                QuestLineConfig picked = lines[_random.Next(lines.Count)];
                recurring.Remove(picked);
                int position = 0;
                while (player.Quests.Exists(quest => quest.MapPositionIndex == position))
                {
                    position++;
                }
                player.Quests.Add(new ActiveQuestLine(++_lastQuestId, picked.Id, Now + picked.Duration, position < config.MapPositionsCount ? position : -1));
            }
            return new List<ActiveQuestLine>(player.Quests);
        }

        /// <summary>
        /// Another player, picked at random, as an opponent: its profile and defence team, a
        /// tenth of its food and iron as loot. Trophies at stake: 10 for a win and 10 for a
        /// defeat, each moved by a tenth of the trophies the opponent holds over the player (or
        /// under), at least 1. None when there is no other player. A revenge is against the given
        /// player.
        /// </summary>
        private HBF Opponent(Account player, string revengeId)
        {
            var others = new List<Account>(_accounts.Values);
            others.Remove(player);
            if (others.Count == 0)
            {
                return null;
            }
            Account other = revengeId != null ? Find(revengeId) : others[_random.Next(others.Count)];
            ClientEnemyData info = Info(other);
            int gap = (Trophies(other) - Trophies(player)) / 10;
            // A copy, as the client holds it: the team is the other's, whose operations change it.
            return Copy(new HBF(info.Id, info.Name, info.AvatarId, info.XpLevel, Trophies(other), info.RankingPosition, info.DefenseTeamPower, info.Team,
                Math.Max(1, 10 + gap), Math.Max(1, 10 - gap), other.Progress.Food / 10, other.Progress.Iron / 10, info.AllianceMembership));
        }

        /// <summary>
        /// The attacker's result of a PvP battle: a win takes the opponent's trophies on a win and
        /// its loot, a defeat loses its trophies on a defeat, no more than the player holds.
        /// </summary>
        private ApplyPvpBattleResultOperation Result(HNF attacker, HBF opponent, bool won)
        {
            int trophies = Math.Max(0, attacker.Trophies);
            int delta = won ? opponent.TrophiesOnWin : -Math.Min(opponent.TrophiesOnDefeat, trophies);
            var enemy = new ClientPlayerData(opponent.Id, opponent.Name, opponent.AvatarId, opponent.XpLevel, opponent.Trophies, opponent.DefenseTeamPower);
            return new ApplyPvpBattleResultOperation(NewId(8), trophies + delta,
                new PvpBattleResult(Now, enemy, delta, won ? opponent.FoodLoot : 0, won ? opponent.IronLoot : 0, false, false));
        }

        /// <summary>
        /// The defender's side of a raid, for a defender whose base has the watchtower that keeps
        /// it: it loses what the attacker won (trophies, no more than it holds, and the loot), or
        /// gains the trophies the attacker lost. A revenge is marked so that it cannot be revenged
        /// in turn.
        /// </summary>
        private ApplyPvpBattleResultOperation Defence(Account defender, Account attacker, ApplyPvpBattleResultOperation attack, bool revenge)
        {
            int trophies = Trophies(defender);
            int delta = attack.Result.TrophyDelta > 0 ? -Math.Min(attack.Result.TrophyDelta, trophies) : -attack.Result.TrophyDelta;
            HNF game = attacker.Progress;
            var enemy = new ClientPlayerData(attacker.PlayerId, game.ProfileState.Name, game.ProfileState.AvatarId, game.DA.XpLevel, attack.Trophies, game.HeroesState.DefenseTeamPower);
            return new ApplyPvpBattleResultOperation(NewId(8), trophies + delta, new PvpBattleResult(Now, enemy, delta, -attack.Result.FoodDelta, -attack.Result.IronDelta, true, revenge));
        }

        /// <summary>
        /// The operations are applied in order to the progress, as the client applies them, each
        /// moved to the operation's time; the progress's hash must then be the operation's hash,
        /// which the client takes from its progress after the operation. The first one that does
        /// not fit (or throws) ends the update with the progress as it was before that operation.
        /// A request for an opponent is answered with one (for a revenge, the attacker of that
        /// defence); a titan battle starts only against the alliance's titan while it stands. What
        /// an applied operation brings about is added to the actions run after the answer: a
        /// finished PvP battle's result for the player and the defence for the defender, a titan
        /// battle's damage to the titan.
        /// </summary>
        private ServerToClientMessage Update(Account player, UpdateProgressRequest update, List<Action> after)
        {
            if (update.BaseVersion != player.Version || update.BaseHash != player.BaseHash)
            {
                HNF sent = player.Progress;
                player.BaseHash = (int)JOF.PA(sent, false, null);
                player.Progress = SetUp(sent);
                return new UpdateProgressConflictResponse(UpdateProgressReason.FastForward, player.Version, sent, Now);
            }
            var results = new List<OperationResponse>();
            foreach (OperationBase operation in update.Operations ?? new List<OperationBase>())
            {
                string refusal = null;
                OperationResponse result = AckResponse.Ack;
                ApplyPvpBattleResultOperation pvpResult = null;
                Account defender = null;
                bool revenge = false;
                string saved = JOF.DA(player.Progress, null).BF(false);
                HNF next = player.Progress;
                var apply = operation as ApplyPendingOperationsOperation;
                var finish = operation as VVF;
                var titan = operation as QVF;
                try
                {
                    if (operation.Time > next.Time)
                    {
                        next.WI(operation.Time);
                    }
                    if (apply != null)
                    {
                        // Only the ids come: the operations are the ones sent.
                        apply.Operations = apply.OperationIds.ConvertAll(id => player.Pending[id]);
                    }
                    if (titan != null)
                    {
                        Titan hunted = player.Alliance != null ? player.Alliance.Titan : null;
                        if (hunted == null || hunted.Processed || Now >= hunted.EscapeTime || titan.TitanId != hunted.Id || titan.Z == null || titan.Z.EnemyConfigId != hunted.EnemyId)
                        {
                            throw new InvalidOperationException("no such titan");
                        }
                    }
                    // The battle's result is not sent: the state replays it from the actions.
                    BattleState battle = null;
                    if (finish != null)
                    {
                        finish.KA = _config.Config.Logic;
                        battle = next.XF.BattleData;
                    }
                    // The client applied it with the same result: any result is kept.
                    next.EI(operation);
                    var request = operation as NVF;
                    if (request != null)
                    {
                        // Kept where the client keeps the opponent it is answered, for the battle.
                        HBF opponent = Opponent(player, request.Revenge ? next.QF.KA()[request.RevengeIndex].I.Id : null);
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
                    var pvp = battle as RBF;
                    if (pvp != null)
                    {
                        pvpResult = Result(next, pvp.OpponentData, ((MZF)finish.AA).Z);
                        defender = Find(pvp.OpponentData.Id);
                        // A raid on a player who took a defence from this one is its revenge.
                        revenge = next.QF.JA(pvp.OpponentData.Id) != null;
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
                    HNF kept = JOF.UA<HNF>(new NXF(saved, -2, false, false));
                    player.BaseHash = (int)JOF.PA(kept, false, null);
                    player.Progress = SetUp(kept);
                    return new UpdateProgressConflictResponse(UpdateProgressReason.StateConflict, player.Version, kept, Now);
                }
                results.Add(result);
                player.BaseHash = operation.Hash;
                if (apply != null)
                {
                    apply.OperationIds.ForEach(id => player.Pending.Remove(id));
                }
                if (pvpResult != null)
                {
                    after.Add(() => Deliver(player, pvpResult));
                    if (defender != null && defender.Progress.VA.DA() != null)
                    {
                        ApplyPvpBattleResultOperation defence = Defence(defender, player, pvpResult, revenge);
                        after.Add(() => Deliver(defender, defence));
                    }
                }
                if (finish != null && finish.AA is KVF)
                {
                    var hit = (KVF)finish.AA;
                    after.Add(() => Hit(player, hit));
                }
            }
            player.Version += results.Count;
            return new UpdateProgressOkResponse(results);
        }

        /// <summary>
        /// A copy of the progress, set up with the config as the client sets up each progress it
        /// is sent or loads at its start; setting up may count anew what the progress holds (a
        /// mission's goal), so the server's copy is set up at those points only.
        /// </summary>
        private HNF SetUp(HNF progress)
        {
            HNF copy = Copy(progress);
            copy.GI(_config.Config.Logic, false);
            return copy;
        }

        private static T Copy<T>(T value)
        {
            return JOF.UA<T>(new NXF(JOF.DA(value, null).BF(false), -2, false, false));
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
        /// <summary>
        /// Reads a configuration through the game's own JSON reader; without a path, the one that
        /// ships beside the stand-in (config.json).
        /// </summary>
        public static DDF ReadConfig(string path = null)
        {
            path = path ?? Path.Combine(AppContext.BaseDirectory, "config.json");
            return JOF.UA<DDF>(new NXF(File.ReadAllText(path), -2, false, true));
        }

        public static int Main(string[] args)
        {
            int port;
            if (args.Length < 1 || !int.TryParse(args[0], out port))
            {
                Console.Error.WriteLine("usage: GameServer <port> [--tls] [--config <config.json>] [--mail <mails.json>]");
                return 2;
            }
            bool tls = false;
            string configPath = null;
            string mail = null;
            for (int i = 1; i < args.Length; i++)
            {
                if (args[i] == "--tls")
                {
                    tls = true;
                }
                else if (args[i] == "--config" && i + 1 < args.Length)
                {
                    configPath = args[++i];
                }
                else if (args[i] == "--mail" && i + 1 < args.Length)
                {
                    mail = args[++i];
                }
                else
                {
                    Console.Error.WriteLine("unknown argument " + args[i]);
                    return 2;
                }
            }
            DDF config = ReadConfig(configPath);
            using (var server = new Server(port, config, tls, mail))
            {
                server.Start();
                Console.WriteLine("Game server on 127.0.0.1:" + server.Port + (tls ? " (TLS)" : "") + ", config " + config.ConfigId);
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
