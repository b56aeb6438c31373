/*
 * Controls the alliance screen: it shows and hides the view IG, connects the view to the services,
 * and passes view actions to the alliance service LS and to dialogs on WW. On show (GMA) it
 * subscribes to LS update events and loads the alliance list when the player has no alliance. On
 * hide (QMA) it unsubscribes and passes a browse timestamp to AA. Loading, searching, creating,
 * joining and editing turn on busy indicators in IG and turn them off in the LS callbacks.
 * HideLoading also clears both indicators whenever WW raises YX.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Alliance;
using GameLogic.Battle;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace A
{
	public sealed class BLA : XTA
	{
		[UsedImplicitly]
		[SerializeField]
		private IDA IG;

		[SXF]
		private ALA AA;

		[SXF]
		private OWA KA;

		[SXF]
		private ServerConnection IA;

		[SXF]
		private TQA LS;

		[SXF]
		private UFF UN;

		/// <summary>
		/// Set from UN.HOI when the browse tab is selected, or on hide when another tab is active.
		/// It is passed to AA.XQF on every hide.
		/// </summary>
		private long lastBrowseTime;

		private TabType currentTab;

		public override string LA => "Alliance";

		public override GameObject XMA => IG.gameObject;

		public override bool LMA => true;

		public override bool HMA => true;

		public override bool PMA => true;

		public PlayerAllianceData QNF => LS.CurrentAlliance;

		public TitanBattle DNF => QNF?.TitanState;

		public WNF NNF => AA.RXF;

		public XNF PNF => KA.PA;

		protected override void Awake()
		{
			base.Awake();
			// Any raised WW.YX clears both the list-loading and busy indicators.
			WW.YX += HideLoading;
		}

		public override void GMA()
		{
			IG.gameObject.SetActive(true);
			IG.GI();
			// The list is fetched only while the player belongs to no alliance.
			if (LS.CurrentAlliance == null)
			{
				LoadAlliances(ShowAlliances);
			}
			// These subscriptions are added on every GMA and removed in QMA, so GMA and QMA calls
			// must pair or the handlers run more than once.
			LS.MN += Alliances_OnUpdateAlliance;
			LS.FP += Alliances_OnUpdateMembers;
			LS.AP += Alliances_OnUpdateLogs;
		}

		public override void QMA()
		{
			LS.MN -= Alliances_OnUpdateAlliance;
			LS.FP -= Alliances_OnUpdateMembers;
			LS.AP -= Alliances_OnUpdateLogs;
			IG.gameObject.SetActive(false);
			// If the browse tab is still showing, the time stamped by LPF when that tab opened is
			// kept. Otherwise the time is refreshed to the moment of hiding.
			if (currentTab != TabType.AllianceBrowse)
			{
				lastBrowseTime = UN.HOI();
			}
			AA.XQF(lastBrowseTime);
		}

		public override void YMA()
		{
			// Does nothing while the player has no alliance.
			if (!(QNF == null))
			{
				IG.ZI(DNF);
			}
		}

		public void ECF()
		{
			NHF(ref IG);
			// The last argument tells the view whether the player currently has an alliance.
			IG.II(this, LS, KA, IA, UN, AA, QNF != null);
		}

		public void ZNF()
		{
			WW.YWF(null);
		}

		public void VNF(PlayerAllianceData yourAlliance, RectTransform r)
		{
			object[] values = new object[2] { yourAlliance.Trophies, yourAlliance.TitanScore };
			WW.QHF(EQF.RA("alliance.score.title"), EQF.JA("alliance.score.description", values), r);
		}

		private void Alliances_OnUpdateAlliance(bool isDirty)
		{
			IG.TI();
		}

		private void Alliances_OnUpdateMembers(List<AllianceMemberData> members)
		{
			IG.OI(members);
		}

		private void Alliances_OnUpdateLogs(IEnumerable<UPF> logs, bool b)
		{
			// The first membership-change entry triggers one LS.SZF call and ends the loop. A
			// batch holding both a join and a kick therefore causes a single call.
			foreach (UPF item in logs)
			{
				switch (item.Type)
				{
				case "join":
				case "leave":
				case "kick":
				case "promote":
				case "demote":
					LS.SZF();
					return;
				}
			}
		}

		private void LoadAlliances(Action<List<PlayerAllianceData>> onLoaded)
		{
			IG.YI(true);
			LS.KPF(delegate(List<PlayerAllianceData> loadedAlliances)
			{
				GVN.I(onLoaded, loadedAlliances);
				IG.YI(false);
			});
		}

		private void SearchAlliances(string querry, Action<List<PlayerAllianceData>> onLoaded)
		{
			IG.YI(true);
			LS.APF(querry, delegate(List<PlayerAllianceData> loadedAlliances)
			{
				GVN.I(onLoaded, loadedAlliances);
				IG.YI(false);
				// SI gets true when the search returns no alliances.
				IG.SI(loadedAlliances.Count == 0);
			});
		}

		private void ShowAlliances(List<PlayerAllianceData> alliances)
		{
			// Sorts the caller's list in place by Score, highest first: scores 50, 120, 80 become
			// 120, 80, 50.
			alliances.Sort((PlayerAllianceData left, PlayerAllianceData right) => right.Score.CompareTo(left.Score));
			List<VQA> list = alliances.Select(CreateListItem).ToList();
			IEnumerable<KeyValuePair<string, VQA>> kvs = list.Select(ToListEntry);
			IG.LI(kvs);
		}

		public void IPF(PlayerAllianceData alliance)
		{
			Action jointype_open = null;
			Action jointype_invite = null;
			// Join actions are built only when the alliance's trophy requirement is met and the
			// alliance is below MaxMembers. Negative trophies count as 0, so with a requirement of
			// 100 and trophies of -5 no action is built. Types other than Open and InviteOnly
			// leave both actions null.
			if (alliance.TrophyRequirement <= Mathf.Max(0, NNF.Trophies) && alliance.MembersCount < KA.PA.Alliance.MaxMembers)
			{
				switch (alliance.Type)
				{
				case AllianceType.Open:
					jointype_open = delegate
					{
						JoinAlliance(alliance);
					};
					break;
				case AllianceType.InviteOnly:
					jointype_invite = delegate
					{
						RequestJoinAlliance(alliance);
					};
					break;
				}
			}
			WW.VTF(alliance, jointype_open, jointype_invite);
		}

		public void JPF(string allianceName, string description, string symbolId, int trophies, AllianceType allianceType)
		{
			if (string.IsNullOrEmpty(allianceName))
			{
				WW.BTF(AllianceInfoType.EmptyName);
				return;
			}
			int createCostGems = PNF.Alliance.CreateCostGems;
			// Checked before any dialog opens. With a cost of 0 the check passes whenever Gems is
			// not negative.
			if (createCostGems > NNF.Gems)
			{
				WW.STF();
				return;
			}
			// obj holds the server request. When the cost is positive it goes to WW.QUF with the
			// cost instead of running directly. The success and failure callbacks both clear the
			// busy indicator.
			Action obj = delegate
			{
				IG.EI(true);
				LS.JPF(allianceName, description, symbolId, trophies, allianceType, delegate(PlayerAllianceData alliance)
				{
					// The sound plays only when gems were spent.
					if (createCostGems > 0)
					{
						MasterAudio.PlaySoundAndForget("collect_valuable");
					}
					IG.GI();
					IG.EI(false);
					IG.JI(true);
					WW.BTF(AllianceInfoType.Created);
				}, delegate(string e)
				{
					IG.EI(false);
					WW.MTF(JQF.DI(e));
				});
			};
			if (createCostGems > 0)
			{
				WW.QUF(createCostGems, obj);
			}
			else
			{
				obj();
			}
		}

		private void JoinAlliance(PlayerAllianceData loadedAlliance)
		{
			IG.EI(true);
			LS.EPF(loadedAlliance, delegate(PlayerAllianceData alliance)
			{
				IG.EI(false);
				IG.JI(true);
				WW.BTF(AllianceInfoType.Joined, alliance.Name);
			}, delegate(string e)
			{
				IG.EI(false);
				WW.MTF(JQF.DI(e));
			});
		}

		private void RequestJoinAlliance(PlayerAllianceData loadedAlliance)
		{
			// WW.FUF supplies the message text. LS.CPF then sends the request, with WW.ZSF as its
			// failure handler.
			WW.FUF(loadedAlliance, delegate(string message)
			{
				LS.CPF(loadedAlliance.Id, message, delegate
				{
					WW.NSF(EQF.RA("alliance.requestjoin.sent"));
				}, WW.ZSF);
			});
		}

		public void RPF(string message)
		{
			WW.PGF(message);
		}

		public void HPF(bool show)
		{
			IG.EI(show);
		}

		public void GPF()
		{
			LoadAlliances(ShowAlliances);
		}

		public void APF(string querry)
		{
			// A blank or whitespace-only query falls back to loading the full list.
			if (string.IsNullOrEmpty(querry.Trim()))
			{
				LoadAlliances(ShowAlliances);
				return;
			}
			SearchAlliances(querry, delegate(List<PlayerAllianceData> alliances)
			{
				ShowAlliances(alliances);
			});
		}

		public void YPF()
		{
			string name = QNF.Name;
			// QNF is checked again inside the callback, so LS.YPF runs only if the player still
			// has an alliance when the callback fires.
			WW.KUF(AllianceInfoType.ConfirmLeave, QNF.Rank, delegate
			{
				IG.JI(false);
				if (QNF != null)
				{
					LS.YPF();
					LoadAlliances(ShowAlliances);
				}
			}, name);
		}

		public void SPF()
		{
			WW.WSF(ChatChannel.Alliance);
		}

		public void WPF()
		{
			// The first callback saves the edited fields. The second callback leaves member mode
			// with JI(false) and reloads the alliance list.
			WW.AUF(QNF, delegate(PlayerAllianceData allianceInfoPayload)
			{
				IG.EI(true);
				LS.MZF(allianceInfoPayload.Name, allianceInfoPayload.Description, allianceInfoPayload.SymbolId, allianceInfoPayload.TrophyRequirement, allianceInfoPayload.Type, delegate
				{
					IG.EI(false);
					IG.TI();
				}, delegate(string e)
				{
					IG.EI(false);
					WW.MTF(JQF.DI(e));
				});
			}, delegate
			{
				IG.JI(false);
				LoadAlliances(ShowAlliances);
			});
		}

		public void TPF(string nickname)
		{
			WW.ZTF(nickname);
		}

		public void UPF()
		{
			WW.ZGF(TabType.TopAlliances);
		}

		public void XPF(string code)
		{
			WW.AYF(code);
		}

		public void LPF(TabType tabType)
		{
			currentTab = tabType;
			if (currentTab == TabType.AllianceBrowse)
			{
				lastBrowseTime = UN.HOI();
			}
		}

		public Sprite QPF(TitanBattle titanState)
		{
			// With no titan state, the default sprite from HHA.AA is returned. Otherwise the
			// sprite matches the element of the titan's enemy configuration.
			if (titanState == null)
			{
				return HHA.AA();
			}
			ElementType element = KA.PA.Battle.Enemies[titanState.EnemyConfigId].Element;
			return KA.VA.ZA(element);
		}

		public Color DPF(TitanBattle titanState)
		{
			if (titanState == null)
			{
				return Color.white;
			}
			ElementType element = KA.PA.Battle.Enemies[titanState.EnemyConfigId].Element;
			return KA.VA.I[element].Z;
		}

		private void HideLoading()
		{
			IG.YI(false);
			IG.EI(false);
		}

		private VQA CreateListItem(PlayerAllianceData alliance)
		{
			return new VQA
			{
				Z = alliance,
				KA = KA.CF.Z(alliance.SymbolId),
				AA = KA.PA.Alliance.MaxMembers
			};
		}

		private static KeyValuePair<string, VQA> ToListEntry(VQA allianceListItem)
		{
			// Entries are keyed by the alliance Id as a string.
			return new KeyValuePair<string, VQA>(allianceListItem.Z.Id.ToString(), allianceListItem);
		}
	}
}
