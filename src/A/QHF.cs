/*
 * A panel shows one enemy player's profile: level, name, avatar, trophies, ranking, alliance
 * membership, last active time and defense team. VA stores the owner and wires the title bar; MA
 * then fills every widget from a ClientEnemyData and the viewer's alliance rank. Button handlers
 * are closures that call back into the owner with the shown player, hero or troop. Close detaches
 * the handlers before asking the owner to close.
 */
using GameLogic;
using GameLogic.Alliance;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
namespace A
{
	public sealed class QHF : MonoBehaviour
	{
		private OHF owner;
		
		[SerializeField]
		[UsedImplicitly]
		private LHA I;
		
		[SerializeField]
		[UsedImplicitly]
		private List<AGA> Z;
		
		[SerializeField]
		[UsedImplicitly]
		private List<GYA> KA;
		
		[SerializeField]
		[UsedImplicitly]
		private AYA AA;
		
		[UsedImplicitly]
		[SerializeField]
		private AYA FA;
		
		[SerializeField]
		[UsedImplicitly]
		private AYA IA;
		
		[UsedImplicitly]
		[SerializeField]
		private AYA JA;
		
		[SerializeField]
		[UsedImplicitly]
		private Image EA;
		
		[UsedImplicitly]
		[SerializeField]
		private NGA CA;
		
		[SerializeField]
		[UsedImplicitly]
		private AYA RA;
		
		[UsedImplicitly]
		[SerializeField]
		private AYA HA;
		
		[UsedImplicitly]
		[SerializeField]
		private AYA GA;
		
		[SerializeField]
		[UsedImplicitly]
		private AYA YA;
		
		[SerializeField]
		[UsedImplicitly]
		private Image SA;
		
		[SerializeField]
		[UsedImplicitly]
		private ZHA WA;
		
		[SerializeField]
		[UsedImplicitly]
		private XHA TA;
		
		[UsedImplicitly]
		[SerializeField]
		private GameObject UA;
		
		[SerializeField]
		[UsedImplicitly]
		private XHA OA;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject XA;
		
		[UsedImplicitly]
		[SerializeField]
		private GameObject LA;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject QA;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject DA;
		
		[UsedImplicitly]
		[SerializeField]
		private GameObject NA;
		
		[SerializeField]
		[UsedImplicitly]
		private GameObject PA;
		
		[UsedImplicitly]
		private void OnEnable()
		{
			// The owner must already be set through VA, because creating this delegate needs a
			// non-null owner.
			this.OA.LF = new Action(this.owner.RJI);
		}
		public void VA(OHF a)
		{
			this.owner = a;
			this.I.UF = EQF.RA("playerinfo.title");
			this.I.OF = true;
			this.I.WA = new Action(this.Close);
		}
		public void BA(bool a)
		{
			this.XA.SetActive(a);
			this.LA.SetActive(!a);
		}
		public void MA(ClientEnemyData a, AllianceRank b)
		{
			this.IA.KI(a.XpLevel.ToString("D"));
			this.JA.KI(a.Name);
			this.EA.sprite = this.owner.MPA.AF.KA(a.AvatarId);
			this.CA.NFF(ResourceType.Trophies, a.Trophies, false, false);
			// A ranking position of zero or below shows "-"; for example, 0 gives "-" and 12 gives
			// "12".
			this.RA.KI((a.RankingPosition <= 0) ? "-" : a.RankingPosition.ToString("D"));
			bool flag = a.AllianceMembership != null;
			this.UA.gameObject.SetActive(flag);
			this.PA.gameObject.SetActive(!flag);
			if (flag)
			{
				this.SA.sprite = this.owner.MPA.CF.Z(a.AllianceMembership.SymbolId);
				this.GA.KI(a.AllianceMembership.Name);
				this.YA.VF(EQF.RA(JQF.VJ(a.AllianceMembership.Rank)));
				// The viewer's rank b and the target's rank decide whether the kick or demote
				// button is visible.
				bool flag2 = WPF.KA(b, a.AllianceMembership.Rank);
				this.WA.gameObject.SetActive(flag2);
				this.WA.IIF(new object[]
				{
					(a.AllianceMembership.Rank != AllianceRank.Member) ? "alliance.demote" : "button.kick"
				});
				if (flag2)
				{
					// The closure captures a, so the button acts on the player shown at the time
					// MA ran.
					this.WA.LF = delegate
					{
						this.owner.DZF(a);
					};
				}
				bool flag3 = WPF.I(b, a.AllianceMembership.Rank);
				this.TA.gameObject.SetActive(flag3);
				if (flag3)
				{
					this.TA.LF = delegate
					{
						this.owner.PZF(a);
					};
				}
			}
			// A LastActiveTime of zero or less shows the "common.unknown" text instead of a
			// formatted time.
			this.HA.VF("playerinfo.lastactive", (a.LastActiveTime > 0L) ? JQF.AI(a.LastActiveTime) : new EQF("common.unknown"));
			bool flag4 = a.Team != null;
			this.NA.SetActive(!flag4);
			this.QA.SetActive(flag4);
			this.DA.SetActive(flag4);
			this.AA.KI((!flag4) ? string.Empty : a.DefenseTeamPower.ToString("D"));
			// Cost is shown as DVI over NVI, so values 12 and 20 give "12/20".
			this.FA.KI((!flag4) ? string.Empty : (this.owner.DVI(a).ToString("D") + "/" + this.owner.NVI(a).ToString("D")));
			if (flag4)
			{
				// The tap handlers go on the XHA of each label's parent, and they pass the label's
				// own RectTransform.
				this.AA.transform.parent.GetComponent<XHA>().LF = delegate
				{
					this.owner.QHF(new EQF("teamedit.power"), new EQF("teampower.description"), this.AA.GetComponent<RectTransform>(), 0);
				};
				this.FA.transform.parent.GetComponent<XHA>().LF = delegate
				{
					this.owner.QHF(new EQF("teamedit.cost"), new EQF("teamcost.description"), this.FA.GetComponent<RectTransform>(), 0);
				};
				// The same index reads HeroDefinitions, TroopDefinitions, Z and KA, so the other
				// three lists need at least count entries.
				int count = a.Team.HeroDefinitions.Count;
				for (int i = 0; i < count; i++)
				{
					// Copying into a local inside the loop gives each closure its own hero and
					// troop.
					HeroDefinition hero = a.Team.HeroDefinitions[i];
					AGA aGA = this.Z[i];
					aGA.gameObject.SetActive(true);
					aGA.CJF = hero;
					aGA.LF = delegate
					{
						this.owner.MXI(hero);
					};
					TroopState troop = a.Team.TroopDefinitions[i];
					GYA gYA = this.KA[i];
					gYA.gameObject.SetActive(true);
					gYA.CJF = troop;
					gYA.LF = delegate
					{
						this.owner.GJI(troop);
					};
				}
				// Leftover slots are hidden; with 3 heroes and 5 slots, indices 3 and 4 are turned
				// off in both lists.
				for (int j = count; j < this.Z.Count; j++)
				{
					this.Z[j].gameObject.SetActive(false);
					this.KA[j].gameObject.SetActive(false);
				}
			}
			// Once everything is filled, LA is shown and XA is hidden.
			this.BA(false);
		}
		private void Close()
		{
			// The handlers are cleared before RJI runs, so neither button can trigger the owner
			// again afterwards.
			this.OA.LF = null;
			this.I.WA = null;
			this.owner.RJI();
		}
	}
}
