// Stand-in of the game server's alliances, part of the game server stand-in (GameServer.cs):
// alliances with their members, ranks and join requests, and each alliance's titan with the damage
// its members dealt it, kept in memory only.
using System;
using System.Collections.Generic;
using A;
using GameLogic.Alliance;
using GameLogic.Battle;
using Networking.Main;

namespace GameServer
{
    public sealed partial class Server
    {
        private sealed class Alliance
        {
            public PlayerAllianceData Data;
            public readonly List<Account> Members = new List<Account>();
            public readonly List<Account> Requests = new List<Account>();
            public Titan Titan;
        }

        // An alliance's titan: the damage each member dealt it, by player id.
        private sealed class Titan
        {
            public string Id;
            public string EnemyId;
            public int MaxHealth;
            public long EscapeTime;
            public bool Processed;
            public readonly Dictionary<string, int> Damage = new Dictionary<string, int>();
        }

        /// <summary>
        /// The alliance as the given member sees it: with that member's rank, the count and
        /// trophies of its members now, and its titan with the member's damage.
        /// </summary>
        private PlayerAllianceData View(Alliance alliance, Account viewer)
        {
            UpdateTitan(alliance);
            PlayerAllianceData view = alliance.Data.I();
            view.MembersCount = alliance.Members.Count;
            view.Trophies = 0;
            foreach (Account member in alliance.Members)
            {
                view.Trophies += Trophies(member);
            }
            view.Rank = viewer != null && viewer.Alliance == alliance ? viewer.Rank : AllianceRank.Member;
            view.TitanState = TitanView(alliance.Titan, viewer);
            return view;
        }

        private List<PlayerAllianceData> Alliances(Func<Alliance, bool> filter, Account viewer)
        {
            var list = new List<PlayerAllianceData>();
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

        private UPF Event(string type, Account source, Account target = null, string parameter = null)
        {
            return new UPF(Now, type, source != null ? Member(source) : null, target != null ? Member(target) : null, parameter != null ? new List<string> { parameter } : null);
        }

        /// <summary>
        /// Tells the members (but the one given) of an alliance event, if any, and sends each the
        /// alliance as it sees it now.
        /// </summary>
        private void Notify(Alliance alliance, Account except, UPF change)
        {
            foreach (Account member in alliance.Members.ToArray())
            {
                if (member != except)
                {
                    if (change != null)
                    {
                        Tell(member, new UpdateAllianceEventsNotification(new List<UPF> { change }));
                    }
                    Tell(member, new UpdateAllianceDataNotification(View(alliance, member)));
                }
            }
        }

        private void AddMember(Alliance alliance, Account player, AllianceRank rank)
        {
            alliance.Requests.Remove(player);
            player.Alliance = alliance;
            player.Rank = rank;
            alliance.Members.Add(player);
        }

        /// <summary>
        /// A member leaves (or is put out): a leader hands the alliance to the member who joined
        /// first, the last one closes it. The player is told it is in no alliance and gets the
        /// AllianceLeft pending operation.
        /// </summary>
        private void RemoveMember(Alliance alliance, Account player)
        {
            alliance.Members.Remove(player);
            player.Alliance = null;
            player.Rank = AllianceRank.Member;
            if (alliance.Members.Count == 0)
            {
                _alliances.Remove(alliance.Data.Id);
            }
            else if (alliance.Members.TrueForAll(m => m.Rank != AllianceRank.Leader))
            {
                alliance.Members[0].Rank = AllianceRank.Leader;
                alliance.Data.LeaderName = alliance.Members[0].Progress.ProfileState.Name;
            }
            Tell(player, new UpdateAllianceDataNotification(null));
            Deliver(player, new LPF(NewId(8)));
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
                var list = new List<AllianceMemberData>();
                if (_alliances.TryGetValue(members.AllianceId, out alliance))
                {
                    list = alliance.Members.ConvertAll(Member);
                }
                Send(client, new GetAllianceMembersResponse(members.AllianceId, list));
                return true;
            }
            var damage = message as GetTitanTopDamageListRequest;
            if (damage != null)
            {
                // Every member who hit the alliance's titan, most damage first.
                Titan titan = player.Alliance != null ? player.Alliance.Titan : null;
                var list = new List<GetTopPlayersOperationResult>();
                if (titan != null && titan.Id == damage.TitanId)
                {
                    list = Ranked(titan).ConvertAll(entry => new GetTopPlayersOperationResult(Member(Find(entry.Key)), entry.Value));
                }
                Send(client, new GetTitanTopDamageListResponse(damage.TitanId, list));
                return true;
            }
            var create = message as CreateAllianceRequest;
            var join = message as JoinAllianceRequest;
            var ask = message as RequestJoinAllianceRequest;
            if ((create != null || join != null || ask != null) && player.Alliance != null)
            {
                Send(client, new ErrorResponse(AcceptJoinAllianceRequest.AlreadyInAllianceError, message));
                return true;
            }
            if (create != null)
            {
                var alliance = new Alliance
                {
                    Data = new PlayerAllianceData
                    {
                        Id = ++_lastAllianceId, Name = create.Name, Description = create.Description, SymbolId = create.SymbolId,
                        LeaderName = player.Progress.ProfileState.Name, TrophyRequirement = create.RequiredTrophiesToJoin, Type = create.Type,
                        CanAttackTitan = true
                    }
                };
                NewTitan(alliance);
                _alliances.Add(alliance.Data.Id, alliance);
                AddMember(alliance, player, AllianceRank.Leader);
                Send(client, new CreateAllianceResponse(View(alliance, player)));
                return true;
            }
            if (join != null || ask != null)
            {
                // An open alliance is joined, one for invitation only is asked: its members hear
                // of the request. Either needs the trophies the alliance asks and room in it.
                Alliance alliance;
                if (!_alliances.TryGetValue(join != null ? join.AllianceId : ask.AllianceId, out alliance))
                {
                    Send(client, new ErrorResponse("NoSuchAlliance", message));
                    return true;
                }
                if ((alliance.Data.Type == AllianceType.Open) != (join != null) || alliance.Data.TrophyRequirement > Trophies(player)
                    || alliance.Members.Count >= _config.Config.Logic.Alliance.MaxMembers)
                {
                    Send(client, new ErrorResponse("CannotJoin", message));
                    return true;
                }
                if (ask != null)
                {
                    if (!alliance.Requests.Contains(player))
                    {
                        alliance.Requests.Add(player);
                    }
                    Send(client, new AllianceAckResponse());
                    Notify(alliance, null, Event("joinrequest", player, null, ask.Message));
                    return true;
                }
                AddMember(alliance, player, AllianceRank.Member);
                Send(client, new UpdateAllianceResponse(View(alliance, player)));
                Notify(alliance, player, Event("join", player));
                return true;
            }
            var info = message as GetPlayerInfoRequest;
            if (info != null)
            {
                Account other = Find(info.PlayerId);
                Send(client, other != null ? (ServerToClientMessage)new GetPlayerInfoResponse(Info(other)) : new ErrorResponse("NoSuchPlayer", message));
                return true;
            }
            if (!(message is LeaveAllianceRequest || message is UpdateAllianceRequest || message is PromoteAllianceMemberRequest || message is DemoteAllianceMemberRequest
                || message is AcceptJoinAllianceRequest || message is RejectJoinAllianceRequest))
            {
                return false;
            }
            Alliance own = player.Alliance;
            if (own == null)
            {
                Send(client, new ErrorResponse("NotInAlliance", message));
                return true;
            }
            if (message is LeaveAllianceRequest)
            {
                RemoveMember(own, player);
                Notify(own, null, Event("leave", player));
                return true;
            }
            var edit = message as UpdateAllianceRequest;
            if (edit != null)
            {
                // The leader and coleaders may change the alliance's settings.
                if (!WPF.FA(player.Rank))
                {
                    Send(client, new ErrorResponse("NotAllowed", message));
                    return true;
                }
                own.Data.Name = edit.Name;
                own.Data.Description = edit.Description;
                own.Data.SymbolId = edit.SymbolId;
                own.Data.TrophyRequirement = edit.RequiredTrophiesToJoin;
                own.Data.Type = edit.Type;
                Send(client, new UpdateAllianceResponse(View(own, player)));
                Notify(own, player, null);
                return true;
            }
            var promote = message as PromoteAllianceMemberRequest;
            var demote = message as DemoteAllianceMemberRequest;
            if (promote != null || demote != null)
            {
                // By the game's rank rules, and only from the rank the client saw: a promoted
                // coleader takes the lead from the leader, who becomes a coleader; a demoted member
                // is put out of the alliance.
                Account member = Find(promote != null ? promote.MemberId : demote.MemberId);
                AllianceRank rank = promote != null ? promote.CurrentRank : demote.CurrentRank;
                if (member == null || member.Alliance != own || member.Rank != rank || !(promote != null ? WPF.I(player.Rank, rank) : WPF.KA(player.Rank, rank)))
                {
                    Send(client, new ErrorResponse("NotAllowed", message));
                    return true;
                }
                string type = promote != null ? "promote" : rank == AllianceRank.Member ? "kick" : "demote";
                if (promote != null && rank == AllianceRank.Coleader)
                {
                    player.Rank = AllianceRank.Coleader;
                    own.Data.LeaderName = member.Progress.ProfileState.Name;
                }
                if (type == "kick")
                {
                    RemoveMember(own, member);
                    Tell(member, new UpdateAllianceEventsNotification(new List<UPF> { Event(type, player, member) }));
                }
                member.Rank = promote != null ? WPF.Z(rank) : WPF.AA(rank);
                Send(client, new AllianceAckResponse());
                Notify(own, null, Event(type, player, member));
                return true;
            }
            // An elder or above answers a request to join.
            var accept = message as AcceptJoinAllianceRequest;
            Account asking = Find(accept != null ? accept.PlayerId : ((RejectJoinAllianceRequest)message).PlayerId);
            if (player.Rank > AllianceRank.Elder || asking == null || !own.Requests.Remove(asking))
            {
                Send(client, new ErrorResponse("NotAllowed", message));
                return true;
            }
            if (accept == null)
            {
                Send(client, new AllianceAckResponse());
                return true;
            }
            if (asking.Alliance != null || own.Members.Count >= _config.Config.Logic.Alliance.MaxMembers)
            {
                Send(client, new ErrorResponse(asking.Alliance != null ? AcceptJoinAllianceRequest.AlreadyInAllianceError : "CannotJoin", message));
                return true;
            }
            AddMember(own, asking, AllianceRank.Member);
            Send(client, new UpdateAllianceResponse(View(own, player)));
            Notify(own, null, Event("join", asking, player));
            return true;
        }

        /// <summary>
        /// A new titan for the alliance: one of the titans of the battle config, at level 1 with one
        /// star, with the health its config gives at that level, escaping after a number of hours
        /// drawn between the alliance config's TitanLivesMin and TitanLivesMax. None when the
        /// battle config has no titan.
        /// </summary>
        private void NewTitan(Alliance alliance)
        {
            XNF logic = _config.Config.Logic;
            var titans = new List<RMF>();
            foreach (RMF enemy in logic.Battle.Enemies.Values)
            {
                if (enemy.Type == EnemyType.Titan)
                {
                    titans.Add(enemy);
                }
            }
            if (titans.Count == 0)
            {
                return;
            }
            RMF picked = titans[_random.Next(titans.Count)];
            alliance.Titan = new Titan
            {
                Id = "titan" + ++_lastTitanId, EnemyId = picked.Id, MaxHealth = picked.JA(CharacterStat.Health, 1, 1, logic.CharacterLevelUp),
                EscapeTime = Now + 3600L * _random.Next(logic.Alliance.TitanLivesMin, logic.Alliance.TitanLivesMax + 1)
            };
        }

        // The titan's hunters, most damage first.
        private static List<KeyValuePair<string, int>> Ranked(Titan titan)
        {
            var ranked = new List<KeyValuePair<string, int>>(titan.Damage);
            ranked.Sort((a, b) => b.Value.CompareTo(a.Value));
            return ranked;
        }

        private static int Received(Titan titan)
        {
            int received = 0;
            foreach (int damage in titan.Damage.Values)
            {
                received += damage;
            }
            return received;
        }

        // The titan as a member sees it: the three who dealt most and the member's own damage.
        private static TitanBattle TitanView(Titan titan, Account viewer)
        {
            if (titan == null)
            {
                return null;
            }
            List<KeyValuePair<string, int>> ranked = Ranked(titan);
            List<PlayerDamageEntry> top = ranked.GetRange(0, Math.Min(3, ranked.Count)).ConvertAll(entry => new PlayerDamageEntry(entry.Key, entry.Value));
            int dealt;
            titan.Damage.TryGetValue(viewer != null ? viewer.PlayerId : "", out dealt);
            return new TitanBattle(titan.Id, titan.EnemyId, 1, 1, 0, titan.MaxHealth, Received(titan), titan.EscapeTime, top, dealt, titan.Processed);
        }

        /// <summary>
        /// A titan past its escape time escapes; after a defeat or an escape, the next titan comes
        /// once the alliance config's cooldown hours have passed since the escape time, and the
        /// members hear of it.
        /// </summary>
        private void UpdateTitan(Alliance alliance)
        {
            Titan titan = alliance.Titan;
            if (titan != null && !titan.Processed && Now >= titan.EscapeTime)
            {
                EndHunt(alliance);
            }
            if (titan != null && titan.Processed && Now > titan.EscapeTime + 3600L * _config.Config.Logic.Alliance.TitanCooldownHours)
            {
                NewTitan(alliance);
                Notify(alliance, null, Event("titan_created", null));
            }
        }

        /// <summary>
        /// The end of a hunt: each player who hit the titan gets its TitanResult pending operation
        /// with the player's damage, its share of the titan's health in percent, and the loot tier
        /// (0 for an escaped titan, 1 for a defeated one, within the config's tiers). A defeat adds
        /// the titan's star to the alliance's titan score.
        /// </summary>
        private void EndHunt(Alliance alliance)
        {
            Titan titan = alliance.Titan;
            titan.Processed = true;
            int received = Received(titan);
            bool defeated = received >= titan.MaxHealth;
            alliance.Data.TitanScore += defeated ? 1 : 0;
            List<PlayerDamageEntry> top = TitanView(titan, null).TopPlayers;
            int tier = Math.Min(defeated ? 1 : 0, _config.Config.Logic.Alliance.TitanLootTiers.Count - 1);
            foreach (KeyValuePair<string, int> hunter in titan.Damage)
            {
                Deliver(Find(hunter.Key), new TitanResultOperation(NewId(8), titan.EnemyId, 1, titan.MaxHealth, received, top, hunter.Value,
                    hunter.Value * 100 / Math.Max(1, titan.MaxHealth), tier));
            }
        }

        /// <summary>
        /// A titan battle's damage, no more than the health left, counts for the player against the
        /// titan it fought if that still stands; the alliance's members hear of the hit (with the
        /// damage) and get the titan as it stands, and a titan brought down ends the hunt.
        /// </summary>
        private void Hit(Account player, KVF result)
        {
            Alliance alliance = player.Alliance;
            Titan titan = alliance != null ? alliance.Titan : null;
            if (titan == null || titan.Processed || titan.Id != result.DA)
            {
                return;
            }
            int damage = Math.Min(result.PA, titan.MaxHealth - Received(titan));
            int dealt;
            titan.Damage.TryGetValue(player.PlayerId, out dealt);
            titan.Damage[player.PlayerId] = dealt + damage;
            if (Received(titan) >= titan.MaxHealth)
            {
                EndHunt(alliance);
            }
            Notify(alliance, null, Event("titan_attacked", player, null, damage.ToString()));
        }
    }
}
