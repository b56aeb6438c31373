/*
 * Keeps the client's view of the player's alliance: the current alliance, its event list and a
 * member cache keyed by member id. Server notifications, and the responses to create, join, accept
 * and update requests, all go through SetCurrentAlliance. When the alliance id changes, it clears
 * the events and reloads the members, and it raises MN in every case. Membership events and player
 * updates mark the member cache outdated. Callers waiting on members are queued and served
 * together by SetMembers, and acknowledged promotions and demotions are applied to the cache
 * locally.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace A
{
	public sealed class TQA : Service, UQA
	{
		private static int instanceCounter;

		[SXF]
		private ALA gameService;

		[SXF]
		private OWA configProvider;

		[SXF]
		private ServerConnection server;

		private bool membersOutdated;

		private readonly Dictionary<string,AllianceMemberData> members = new Dictionary<string, AllianceMemberData>();

		private long membersUpdateTime;

		/// <summary>
		/// Multicast delegate of the callers waiting for the next member list; SetMembers invokes
		/// it and then clears it.
		/// </summary>
		private Action<List<AllianceMemberData>> pendingMembersCallbacks;

		/// <summary>
		/// Set on reconnection so that the next event batch replaces the stored events instead of
		/// being appended to them.
		/// </summary>
		private bool resetEventsPending;

		private PlayerAllianceData alliance;

		private List<UPF> allianceEvents;

		public event Action<bool> MN;

		public event Action<List<UPF>, bool> AP;

		public event Action<List<AllianceMemberData>> FP;

		public PlayerAllianceData CurrentAlliance
		{
			get
			{
				return alliance;
			}
			private set
			{
				alliance = value;
			}
		}

		public TitanBattle DNF
		{ get {
			PlayerAllianceData currentAlliance = CurrentAlliance;
			return currentAlliance?.TitanState;
		} }

		public List<UPF> CurrentAllianceEvents
		{
			get
			{
				return allianceEvents;
			}
			private set
			{
				allianceEvents = value;
			}
		}

		public bool JZF
		{ get {
			return CurrentAlliance != null;
		} }

		public bool EZF
		{ get {
			return gameService.LIJ && gameService.RXF.DA.XpLevel >= configProvider.PA.Alliance.PlayerLevelRequirement;
		} }

		private bool HasAllianceChanged(PlayerAllianceData a)
		{
			// No alliance counts as id 0, so joining (null to 5) and leaving (5 to null) both
			// count as changes, while a refreshed copy of alliance 5 does not.
			int currentId = (CurrentAlliance != null) ? CurrentAlliance.Id : 0;
			int newId = a?.Id ?? 0;
			return currentId != newId;
		}

		private void SetCurrentAlliance(PlayerAllianceData a)
		{
			bool changed = HasAllianceChanged(a);
			if (changed)
			{
				// Events are reset before MN is raised, so MN listeners never see the old
				// alliance's events next to the new alliance.
				CurrentAllianceEvents = new List<UPF>();
			}
			CurrentAlliance = a;
			// A titan whose enemy config id is missing from the battle enemy config is dropped, so
			// DNF returns null afterwards.
			if (JZF && DNF != null && !configProvider.PA.Battle.Enemies.ContainsKey(DNF.EnemyConfigId))
			{
				Debug.LogError($"Received titan {DNF.Id} that doesn't exist in the battle enemy config: {DNF.EnemyConfigId}");
				CurrentAlliance.TitanState = null;
			}
			GVN.I(MN, changed);
			// Members reload only when the alliance changes; with a null alliance, SZF sets an
			// empty member list at once.
			if (changed)
			{
				server.AEJ();
				SZF();
			}
		}

		private void AddEvents(List<UPF> a)
		{
			// The flag is consumed even by an empty batch, so a reconnect followed by an empty
			// batch clears the events without raising AP.
			bool wasReset = resetEventsPending;
			if (resetEventsPending)
			{
				CurrentAllianceEvents.Clear();
			}
			resetEventsPending = false;
			if (a.Count == 0)
			{
				return;
			}
			CurrentAllianceEvents.AddRange(a);
			// AP is told whether this batch replaced the list, and it fires after the new events
			// are already stored.
			GVN.I(AP, a, wasReset);
			CheckMembershipEvents(a);
		}

		private void AddEvent(UPF a)
		{
			AddEvents(new List<UPF>
			{
				a
			});
		}

		private void CheckMembershipEvents(IEnumerable<UPF> a)
		{
			// One membership-changing event is enough: the cache is marked outdated and the loop
			// stops. No members are requested here.
			foreach (UPF item in a)
			{
				switch (item.Type)
				{
				case "join":
				case "leave":
				case "kick":
				case "promote":
				case "demote":
					YZF();
					return;
				}
			}
		}

		protected override void Initialize()
		{
			CurrentAllianceEvents = new List<UPF>();
			YZF();
			server.YVA += new Action<bool>(OnConnectionChanged);
			server.TEJ<Networking.Main.UpdateAllianceDataNotification>(OnAllianceDataNotification);
			server.TEJ<Networking.Main.UpdateAllianceEventsNotification>(OnAllianceEventsNotification);
			gameService.TQ += new Action<ZZF>(OnBattleFinished);
			gameService.NL += new Action<EPF>(OnPlayerUpdated);
			base.Initialize();
		}

		private void OnBattleFinished(ZZF a)
		{
			// Only a finished titan battle whose id matches the current titan updates it, passing
			// the battle's PA and the local player id to DNF.SA.
			if (a.RA.BA != GameLogic.Battle.BattleType.Titan || DNF == null)
			{
				return;
			}
			KVF titanBattle = (KVF)a.RA;
			if (!(DNF.Id != titanBattle.DA))
			{
				DNF.SA(titanBattle.PA, server.PlayerId);
			}
		}

		private void OnPlayerUpdated(EPF a)
		{
			YZF();
		}

		public void YZF()
		{
			membersOutdated = true;
		}

		public void SZF()
		{
			if (CurrentAlliance == null)
			{
				SetMembers(new List<AllianceMemberData>());
				return;
			}
			RequestMembers(CurrentAlliance.Id);
		}

		private void RequestMembers(int a)
		{
			YZF();
			server.OEJ(new Networking.Main.GetAllianceMembersRequest
			{
				AllianceId = a
			}, delegate(Networking.Main.GetAllianceMembersResponse response)
			{
				// A response for another alliance is ignored, and because YZF ran first, the cache
				// stays outdated.
				if (response.AllianceId == a)
				{
					SetMembers(response.Members);
				}
			});
		}

		private void SetMembers(List<AllianceMemberData> a)
		{
			membersOutdated = false;
			membersUpdateTime = XLF.HA.WA;
			members.Clear();
			foreach (AllianceMemberData item in a)
			{
				members.Add(item.Id, item);
			}
			// Queued callbacks run before the FP listeners, and each runs once because the queue
			// is cleared afterwards.
			GVN.I(pendingMembersCallbacks, a);
			pendingMembersCallbacks = null;
			GVN.I(FP, a);
		}

		public void UZF(Action<List<AllianceMemberData>> a)
		{
			// The cache is served when it is not outdated and was filled less than 60000 ago in
			// XLF.HA.WA's units. For example, filled at 10000 and asked at 50000 gives a
			// difference of 40000, so the cached values are returned in dictionary order.
			// Otherwise the callback is queued and a new request is sent.
			if (!membersOutdated && XLF.HA.WA - membersUpdateTime < 60000)
			{
				GVN.I(a, members.Values.ToList());
			}
			else
			{
				pendingMembersCallbacks += a;
				SZF();
			}
		}

		public void OZF(int a, Action<List<AllianceMemberData>> b, Action<string> c)
		{
			// Fetches any alliance's members without touching the cache or the pending callbacks;
			// failures go to c.
			server.OEJ(new Networking.Main.GetAllianceMembersRequest
			{
				AllianceId = a
			}, delegate(Networking.Main.GetAllianceMembersResponse response)
			{
				if (response.AllianceId == a)
				{
					GVN.I(b, response.Members);
				}
			}, c);
		}

		public void XZF(string a, Action<List<GetTopPlayersOperationResult>> b, Action<string> c)
		{
			server.OEJ(new Networking.Main.GetTitanTopDamageListRequest
			{
				TitanId = a
			}, delegate(Networking.Main.GetTitanTopDamageListResponse response)
			{
				if (response.TitanId == a)
				{
					UpdateTopPlayers(a, response.TopPlayers);
					GVN.I(b, response.TopPlayers);
				}
			}, c);
		}

		private void UpdateTopPlayers(string a, List<GetTopPlayersOperationResult> b)
		{
			TitanBattle titan = DNF;
			if (titan != null && titan.Id == a)
			{
				titan.TopPlayers.Clear();
				// Only the current titan is updated, and it keeps at most three entries: five
				// results leave the first three, in the server's order.
				int count = Mathf.Min(b.Count, 3);
				for (int i = 0; i < count; i++)
				{
					GetTopPlayersOperationResult entry = b[i];
					titan.TopPlayers.Add(new PlayerDamageEntry(entry.PlayerData.Id, entry.Damage));
				}
			}
		}

		public void AKF(string a, Action<string> b)
		{
			// While the cache is outdated, an unknown id waits for the next SetMembers and then
			// resolves to the member's name or the ex-member text; this call sends no request
			// itself. With a fresh cache, an unknown id gets the ex-member text at once.
			if (members.TryGetValue(a, out AllianceMemberData member))
			{
				GVN.I(b, member.Name);
			}
			else if (membersOutdated)
			{
				pendingMembersCallbacks += delegate
				{
					GVN.I(b, GetMemberName(a));
				};
			}
			else
			{
				GVN.I(b, JQF.WF("alliance.exmember"));
			}
		}

		private string GetMemberName(string a)
		{
			if (members.TryGetValue(a, out AllianceMemberData member))
			{
				return member.Name;
			}
			return JQF.WF("alliance.exmember");
		}

		public void KPF(Action<List<PlayerAllianceData>> a)
		{
			server.OEJ(new Networking.Main.GetRecommendedAlliancesRequest(), delegate(Networking.Main.GetAlliancesResponse b)
			{
				a(b.Alliances);
			});
		}

		public void APF(string a, Action<List<PlayerAllianceData>> b)
		{
			server.OEJ(new Networking.Main.SearchAlliancesRequest
			{
				SearchString = a
			}, delegate(Networking.Main.GetAlliancesResponse response)
			{
				b(response.Alliances);
			});
		}

		public void QZF(Action<Networking.Main.GetAlliancesResponse> a)
		{
			server.OEJ<Networking.Main.GetTopAlliancesRequest, Networking.Main.GetAlliancesResponse>(new Networking.Main.GetTopAlliancesRequest(), a);
		}

		public void JPF(string a, string b, string c, int d, GameLogic.Alliance.AllianceType e, Action<PlayerAllianceData> g, Action<string> i)
		{
			server.OEJ(new Networking.Main.CreateAllianceRequest
			{
				Name = a,
				Description = b,
				SymbolId = c,
				RequiredTrophiesToJoin = d,
				Type = e
			}, delegate(Networking.Main.CreateAllianceResponse response)
			{
				OnAllianceUpdated(response, g);
			}, i);
		}

		public void EPF(PlayerAllianceData a, Action<PlayerAllianceData> b, Action<string> c)
		{
			server.OEJ(new Networking.Main.JoinAllianceRequest
			{
				AllianceId = a.Id
			}, delegate(Networking.Main.UpdateAllianceResponse response)
			{
				OnAllianceUpdated(response, b);
			}, c);
		}

		public void YPF()
		{
			XUF.UA(CurrentAlliance, "AllianceManager.cs:506");
			server.UEJ<Networking.Main.LeaveAllianceRequest>(new Networking.Main.LeaveAllianceRequest(), true);
		}

		public void DZF(ClientEnemyData a, Action b, Action<string> c)
		{
			XUF.UA(CurrentAlliance, "AllianceManager.cs:522");
			// The target's rank is read before the request and sent as CurrentRank; ApplyDemotion
			// later reads this same rank from the target.
			GameLogic.Alliance.AllianceRank rank = a.AllianceMembership.Rank;
			XUF.GA(WPF.KA(CurrentAlliance.Rank, rank), "AllianceManager.cs:524");
			server.OEJ(new Networking.Main.DemoteAllianceMemberRequest
			{
				MemberId = a.Id,
				CurrentRank = rank
			}, delegate(Networking.Main.AllianceAckResponse _)
			{
				ApplyDemotion(a);
				GVN.I(b);
			}, c);
		}

		private void ApplyDemotion(ClientEnemyData a)
		{
			// Demoting a plain Member removes them: the cache entry is dropped, MembersCount drops
			// by one and MN is raised with false. If the id is not cached, nothing changes,
			// including the count.
			if (a.AllianceMembership.Rank == GameLogic.Alliance.AllianceRank.Member)
			{
				if (members.Remove(a.Id))
				{
					GVN.I(FP, members.Values.ToList());
					CurrentAlliance.MembersCount--;
					GVN.I(MN, false);
				}
				return;
			}
			if (!members.TryGetValue(a.Id, out AllianceMemberData member))
			{
				return;
			}
			member.Rank = WPF.AA(member.Rank);
			GVN.I(FP, members.Values.ToList());
		}

		public void PZF(ClientEnemyData a, Action b, Action<string> c)
		{
			XUF.UA(CurrentAlliance, "AllianceManager.cs:583");
			GameLogic.Alliance.AllianceRank rank = a.AllianceMembership.Rank;
			XUF.GA(WPF.I(CurrentAlliance.Rank, rank), "AllianceManager.cs:585");
			server.OEJ(new Networking.Main.PromoteAllianceMemberRequest
			{
				MemberId = a.Id,
				CurrentRank = rank
			}, delegate(Networking.Main.AllianceAckResponse _)
			{
				ApplyPromotion(a);
				GVN.I(b);
			}, c);
		}

		private void ApplyPromotion(ClientEnemyData a)
		{
			// Promoting a Coleader also applies WPF.AA to the local player's cached rank and
			// copies the result to CurrentAlliance.Rank. If the local player is not cached, the
			// target is left unchanged as well.
			if (a.AllianceMembership.Rank == GameLogic.Alliance.AllianceRank.Coleader)
			{
				if (!members.TryGetValue(server.PlayerId, out AllianceMemberData self))
				{
					return;
				}
				self.Rank = WPF.AA(self.Rank);
				CurrentAlliance.Rank = self.Rank;
			}
			if (members.TryGetValue(a.Id, out AllianceMemberData member))
			{
				// The target's cached rank moves by WPF.Z, and FP receives the whole member list
				// in dictionary order.
				member.Rank = WPF.Z(member.Rank);
				GVN.I(FP, members.Values.ToList());
			}
		}

		public void CPF(int a, string b, Action c, Action<string> d)
		{
			server.OEJ(new Networking.Main.RequestJoinAllianceRequest
			{
				AllianceId = a,
				Message = b
			}, delegate(Networking.Main.AllianceAckResponse _)
			{
				GVN.I(c);
			}, d);
		}

		public void VZF(string a, Action b, Action<string> c)
		{
			server.OEJ(new Networking.Main.AcceptJoinAllianceRequest
			{
				PlayerId = a
			}, delegate(Networking.Main.UpdateAllianceResponse response)
			{
				OnAllianceUpdated(response, null);
				GVN.I(b);
			}, c);
		}

		public void BZF(string a, Action b, Action<string> c)
		{
			server.OEJ(new Networking.Main.RejectJoinAllianceRequest
			{
				PlayerId = a
			}, delegate(Networking.Main.AllianceAckResponse _)
			{
				GVN.I(b);
			}, c);
		}

		public void MZF(string a, string b, string c, int d, GameLogic.Alliance.AllianceType e, Action<PlayerAllianceData> g, Action<string> i)
		{
			XUF.UA(CurrentAlliance, "AllianceManager.cs:743");
			XUF.GA(WPF.FA(CurrentAlliance.Rank), "AllianceManager.cs:744");
			// Each field is compared with the stored alliance. When none differ, g is called at
			// once with the unchanged alliance, no request is sent and i is never called.
			bool nameChanged = CurrentAlliance.Name != a;
			bool descriptionChanged = CurrentAlliance.Description != b;
			bool symbolChanged = CurrentAlliance.SymbolId != c;
			bool trophiesChanged = CurrentAlliance.TrophyRequirement != d;
			bool typeChanged = CurrentAlliance.Type != e;
			if (!nameChanged && !descriptionChanged && !symbolChanged && !trophiesChanged && !typeChanged)
			{
				g(CurrentAlliance);
			}
			else
			{
				server.OEJ(new Networking.Main.UpdateAllianceRequest
				{
					Name = a,
					Description = b,
					SymbolId = c,
					RequiredTrophiesToJoin = d,
					Type = e
				}, delegate(Networking.Main.UpdateAllianceResponse response)
				{
					OnAllianceUpdated(response, g);
				}, i);
			}
		}

		private void OnAllianceUpdated(Networking.Main.UpdateAllianceResponse a, Action<PlayerAllianceData> b)
		{
			// Create, join, accept and update responses all pass through here, so any of them can
			// reset the events and reload the members when the alliance id changes.
			SetCurrentAlliance(a.Alliance);
			GVN.I(b, CurrentAlliance);
		}

		private void OnConnectionChanged(bool a)
		{
			if (a)
			{
				resetEventsPending = true;
			}
		}

		private void OnAllianceDataNotification(Networking.Main.UpdateAllianceDataNotification a)
		{
			SetCurrentAlliance(a.Alliance);
		}

		private void OnAllianceEventsNotification(Networking.Main.UpdateAllianceEventsNotification a)
		{
			AddEvents(a.Events);
		}
	}
}
