/*
 * Runs a team-editing screen. KJ takes the controller's saved team list, passes it through
 * CloneData and edits that result in place, one team per GA entry, with hero, troop and battle
 * item slots. JJ gives each slot widget click delegates. These open a slide-in picker (hero roster
 * or troop grid) through ShowHeroSelection, ShowTroopSelection and AnimatePanel, and QJ closes it.
 * Every edit goes through SetHero, SetTroop, EquipTroop or the battle item handlers, sets
 * teamsChanged and usually refreshes cost and power through UpdateTeamStats. Most members index
 * teams and GA by controller.TeamSelectedId, so KJ must run first. MJ then hands the edited teams
 * and defenseTeamId back to the controller, but only when teamsChanged is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Items;
using GameLogic.Shop;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class XSF : MonoBehaviour
	{
		/// <summary>
		/// Holds one team's slot widgets. Unity's serializer does not handle a list of lists
		/// directly, so each team's list sits in this serializable wrapper and GA holds one wrapper
		/// per team.
		/// </summary>
		[Serializable]
		private sealed class TeamMemberUiList
		{
			public List<TeamMemberUi> List;
		}

		public static float I;
		[SerializeField]
		[UsedImplicitly]
		private LRA Z;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform KA;
		[SerializeField]
		[UsedImplicitly]
		private AYA AA;
		[SerializeField]
		[UsedImplicitly]
		private AYA FA;
		[SerializeField]
		[UsedImplicitly]
		private ZHA IA;
		[SerializeField]
		[UsedImplicitly]
		private GameObject JA;
		[SerializeField]
		[UsedImplicitly]
		private ZHA EA;
		[SerializeField]
		[UsedImplicitly]
		private EGA CA;
		[SerializeField]
		[UsedImplicitly]
		private AYA RA;
		/// <summary>
		/// One object per team, indexed by team id. SelectTeam activates only the entry whose index
		/// equals the selected team.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private List<GameObject> HA;
		/// <summary>
		/// Slot widgets for each team. JJ walks every entry and reads teams[k].TeamMembers[i] for
		/// each widget, so teams must have at least GA.Count entries, and each team at least as
		/// many members as its widget list.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private List<TeamMemberUiList> GA;
		[SerializeField]
		[UsedImplicitly]
		private ScrollRect YA;
		[SerializeField]
		[UsedImplicitly]
		private ScrollRect SA;
		[SerializeField]
		[UsedImplicitly]
		private JGA WA;
		[SerializeField]
		[UsedImplicitly]
		private GameObject TA;
		[SerializeField]
		[UsedImplicitly]
		private GameObject UA;
		[SerializeField]
		[UsedImplicitly]
		private GameObject OA;
		[SerializeField]
		[UsedImplicitly]
		private XHA XA;
		[SerializeField]
		[UsedImplicitly]
		private XHA LA;
		[SerializeField]
		[UsedImplicitly]
		private AYA QA;
		[SerializeField]
		[UsedImplicitly]
		private AYA DA;
		[SerializeField]
		[UsedImplicitly]
		private Image NA;
		[SerializeField]
		[UsedImplicitly]
		private GameObject PA;
		[SerializeField]
		[UsedImplicitly]
		private XHA ZA;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform VA;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform BA;
		[SerializeField]
		[UsedImplicitly]
		private AYA MA;
		[SerializeField]
		[UsedImplicitly]
		private XHA KF;
		[SerializeField]
		[UsedImplicitly]
		private Image AF;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform FF;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform IF;
		[SerializeField]
		[UsedImplicitly]
		private List<GameObject> JF;
		/// <summary>
		/// Battle item slots on the main screen. RefreshBattleItems fills the first N entries from
		/// the selected team's item ids and shows the matching JF placeholder for each remaining
		/// slot, so JF needs at least as many entries as EF.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private List<YGA> EF;
		/// <summary>
		/// Slots inside the battle item picker. ShowBattleItems fills them in order from the
		/// selected ids, and the equip handler in BuildBattleItemList inserts into the first slot
		/// that is not equipped.
		/// </summary>
		[SerializeField]
		[UsedImplicitly]
		private List<SelectedBattleItemUi> CF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject RF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject HF;
		[SerializeField]
		[UsedImplicitly]
		private RectTransform GF;
		[SerializeField]
		[UsedImplicitly]
		private XHA YF;
		[SerializeField]
		[UsedImplicitly]
		private XHA SF;
		[SerializeField]
		[UsedImplicitly]
		private XHA WF;
		[SerializeField]
		[UsedImplicitly]
		private XHA TF;
		[SerializeField]
		[UsedImplicitly]
		private XHA UF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject OF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject XF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject LF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject QF;
		[SerializeField]
		[UsedImplicitly]
		private GameObject DF;
		[SerializeField]
		[UsedImplicitly]
		private DGA NF;
		/// <summary>
		/// The three Built flags make BuildHeroList, BuildTroopList and BuildBattleItemList build
		/// lazily; JJ clears them so the next use rebuilds.
		/// </summary>
		private bool heroListBuilt;
		private YQF<HeroRosterElementData, HeroRosterModalHero> heroList;
		private bool troopListBuilt;
		private bool battleItemListBuilt;
		/// <summary>
		/// True while AnimatePanel is sliding the picker in or out. Slot clicks and QJ return early
		/// while it is set.
		/// </summary>
		private bool isAnimating;
		/// <summary>
		/// Set by every edit. MJ skips saving and IE leaves without calling BMI when it is still
		/// false.
		/// </summary>
		private bool teamsChanged;
		private List<QMF> teams;
		/// <summary>
		/// Index of the slot whose hero picker is open, or -1 for none. JJ uses it to reopen the
		/// picker after a rebuild.
		/// </summary>
		private int selectedSlot;
		private int teamPower;
		private int defenseTeamId;
		private KSF controller;
		/// <summary>
		/// Troop grid items keyed by the owned-troop key from OwnedIdToTroopDefinitions, not by the
		/// troop definition id.
		/// </summary>
		private Dictionary<string, GYA> troopItems = new Dictionary<string, GYA>();
		/// <summary>
		/// Picker widgets keyed by the battle item config id. It is filled only by
		/// BuildBattleItemList.
		/// </summary>
		private Dictionary<string, YGA> battleItems = new Dictionary<string, YGA>();
		/// <summary>
		/// AnimatePower passes this tag to TaskManager.GA and then attaches it to the new power
		/// animation task.
		/// </summary>
		private TaskTag arrowTag = new TaskTag("arrow_tag");

		/// <summary>
		/// Reads and writes the battle item list of the team at controller.TeamSelectedId, so the
		/// list it refers to changes as soon as SelectTeam calls controller.OMI.
		/// </summary>
		private List<string> SelectedBattleItemIds
		{
			get
			{
				return this.teams[this.controller.TeamSelectedId].BattleItemIds;
			}
			set
			{
				this.teams[this.controller.TeamSelectedId].BattleItemIds = value;
			}
		}

		public ZHA YI
		{
			get
			{
				return IA;
			}
		}

		public RectTransform SI
		{
			get
			{
				return IA.GetComponent<RectTransform>();
			}
		}

		public RectTransform WI
		{
			get
			{
				return EF[0].GetComponent<RectTransform>();
			}
		}

		public RectTransform TI
		{
			get
			{
				return YF.GetComponent<RectTransform>();
			}
		}

		/// <summary>
		/// Requires BuildBattleItemList to have run and the player to own this item. Otherwise the
		/// dictionary indexer throws KeyNotFoundException.
		/// </summary>
		public RectTransform UI
		{
			get
			{
				return this.battleItems["battle_field_aid"].GetComponent<RectTransform>();
			}
		}

		public RectTransform OI
		{
			get
			{
				return UF.GetComponent<RectTransform>();
			}
		}

		public RectTransform XI
		{
			get
			{
				return ZA.GetComponent<RectTransform>();
			}
		}

		public bool LI
		{
			get
			{
				return PA.activeInHierarchy;
			}
		}

		public bool QI
		{
			get
			{
				return RF.activeInHierarchy;
			}
		}

		public bool DI
		{
			// Calls IA.IIF() with no arguments only when DF is switched on.
			set
			{
				DF.SetActive(value);
				if (value)
					IA.IIF();
			}
		}

		/// <summary>
		/// Searches only the selected team's widgets for one showing this hero; returns null when
		/// no widget matches.
		/// </summary>
		public RectTransform NI(string heroId)
		{
			XSF.TeamMemberUiList memberList = this.GA[this.controller.TeamSelectedId];
			TeamMemberUi memberUi = memberList.List.FirstOrDefault((TeamMemberUi m) => m.CurrentHeroId == heroId);
			if (memberUi != null)
			{
				return memberUi.HeroRectTransform;
			}
			return null;
		}

		/// <summary>
		/// emptySlot takes precedence over troop. A slot outside the selected team's widget list
		/// throws ArgumentOutOfRangeException.
		/// </summary>
		public RectTransform NI(int slot, bool troop = false, bool emptySlot = false)
		{
			XSF.TeamMemberUiList memberList = this.GA[this.controller.TeamSelectedId];
			TeamMemberUi memberUi = memberList.List[slot];
			if (memberUi != null)
			{
				RectTransform result;
				if (emptySlot)
				{
					result = memberUi.EmptySlot;
				}
				else
				{
					if (troop)
					{
						result = memberUi.TroopRectTransform;
					}
					else
					{
						result = memberUi.HeroRectTransform;
					}
				}
				return result;
			}
			return null;
		}

		/// <summary>
		/// Builds the roster if needed, then returns AA of the first entry whose hero matches id,
		/// level and ascension level and whose Z.EA flag is false. Entries whose KA is null are
		/// skipped. Returns null when nothing matches.
		/// </summary>
		public RectTransform PI(string heroId, int level, int ascensionLevel)
		{
			this.BuildHeroList();
			foreach (SQF<HeroRosterElementData, HeroRosterModalHero> entry in this.heroList.EA)
			{
				HeroDefinition hero = entry.Z.I;
				if (hero != null && !(entry.KA == null))
				{
					if (hero.Id == heroId && hero.Level == level && hero.AscensionLevel == ascensionLevel && !entry.Z.EA)
					{
						return entry.AA;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Looks the entry up by owned-hero key through heroList.HA after building the roster
		/// lazily.
		/// </summary>
		public RectTransform PI(string ownedHeroId)
		{
			this.BuildHeroList();
			return this.heroList.HA(ownedHeroId).AA;
		}

		/// <summary>
		/// Returns the first troop grid item with this definition id whose ORF flag is false, or
		/// null if there is none.
		/// </summary>
		public RectTransform ZI(string troopId)
		{
			this.BuildTroopList();
			foreach (GYA troopItem in this.troopItems.Values)
			{
				if (troopItem.CJF.Id == troopId && !troopItem.ORF)
				{
					return troopItem.GetComponent<RectTransform>();
				}
			}
			return null;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Callbacks are assigned with "=", so enabling again replaces them instead of stacking
			// them. WA.FH uses "+=" and is paired with the "-=" in OnDisable.
			this.IA.LF = new Action(this.OnFightClicked);
			this.EA.LF = new Action(this.OnApplyClicked);
			this.ZA.LF = new Action(this.QJ);
			this.Z.TF = new Action(this.IE);
			this.YF.LF = new Action(this.ShowBattleItems);
			this.SF.LF = new Action(this.ShowBattleItems);
			this.WF.LF = new Action(this.ShowBattleItems);
			this.TF.LF = new Action(this.ShowBattleItems);
			this.UF.LF = new Action(this.VJ);
			this.XA.LF = new Action(this.OnPowerInfoClicked);
			this.LA.LF = new Action(this.OnCostInfoClicked);
			this.KF.LF = new Action(this.OnDefenseClicked);
			this.WA.FH += new Action(this.OnHeroSortChanged);
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			// A new Action built from the same instance method compares equal to the one added in
			// OnEnable, so this removes that handler.
			this.WA.FH -= new Action(this.OnHeroSortChanged);
		}

		[UsedImplicitly]
		private void Update()
		{
			// Calls heroList.SA every frame, but only while the roster container VA is active.
			if (this.heroList != null && this.VA.gameObject.activeInHierarchy)
			{
				this.heroList.SA();
			}
		}

		/// <summary>
		/// Sort changes are ignored while the roster is hidden. In this class VA is switched on
		/// only in ShowHeroSelection, after BuildHeroList, so heroList is set whenever SortHeroes
		/// runs from here.
		/// </summary>
		private void OnHeroSortChanged()
		{
			if (!this.VA.gameObject.activeInHierarchy)
			{
				return;
			}
			this.SortHeroes();
		}

		private void SortHeroes()
		{
			this.heroList.EA.Sort(new Comparison<SQF<HeroRosterElementData, HeroRosterModalHero>>(this.CompareHeroEntries));
			this.heroList.SA();
		}

		/// <summary>
		/// Clicking the current defense team does nothing. Otherwise the change is recorded and
		/// SelectTeam runs again, which updates the defense icon and closes any open picker.
		/// </summary>
		private void OnDefenseClicked()
		{
			if (this.defenseTeamId == this.controller.TeamSelectedId)
			{
				return;
			}
			this.teamsChanged = true;
			this.defenseTeamId = this.controller.TeamSelectedId;
			this.SelectTeam(this.controller.TeamSelectedId);
		}

		/// <summary>
		/// Entry point: stores the controller, resets edit state, loads the teams and configures
		/// the buttons. Raid teams and TeamEditType.OnlyEditTeam count as edit-only: IA and NF are
		/// hidden and EA, labelled "teamedit.apply", is shown. Raid teams also swap KA for AA. AJ
		/// then sets the fight label and JJ wires the slots.
		/// </summary>
		public void KJ(KSF owner, LevelConfiguration battle)
		{
			this.controller = owner;
			this.WA.BJF();
			this.teamsChanged = false;
			this.selectedSlot = -1;
			this.teams = XSF.CloneData<List<QMF>>(this.controller.NNF.AF.Teams);
			this.defenseTeamId = this.controller.NNF.AF.DefenseTeamId;
			// Both raid edit types count as raid teams.
			bool raidTeam = this.controller.TeamEditPreparationType == TeamEditType.EditRaidsAttackTeam || this.controller.TeamEditPreparationType == TeamEditType.EditRaidsDefenseTeam;
			bool editOnly = this.controller.TeamEditPreparationType == TeamEditType.OnlyEditTeam || raidTeam;
			this.IA.gameObject.SetActive(!editOnly);
			this.IA.UMA(true);
			this.JA.SetActive(false);
			this.EA.gameObject.SetActive(editOnly);
			this.EA.IIF("teamedit.apply");
			this.NF.gameObject.SetActive(!editOnly);
			foreach (XSF.TeamMemberUiList memberList in this.GA)
			{
				foreach (TeamMemberUi memberUi in memberList.List)
				{
					memberUi.IsHighlighted = false;
					memberUi.SetPortrait(false, false);
					memberUi.ShowInfoButton = !this.controller.UMI;
					memberUi.ShowCloseButton = false;
				}
			}
			this.CA.OA.enabled = true;
			this.PA.SetActive(false);
			this.RF.SetActive(false);
			this.KA.gameObject.SetActive(!raidTeam);
			this.AA.gameObject.SetActive(raidTeam);
			this.AJ(battle);
			this.JJ();
		}

		/// <summary>
		/// Sets IA's label for the preparation type. For PvE or quest battles, with IA.VFF true and
		/// no FreeBattle modifier, the cost is shown. Example: EnergyCost 6 with CF.AA() returning
		/// 4 gives enoughEnergy false and TextColor.Bad, and JA is shown only if
		/// IF.KA(RefillType.PveEnergy) is non-null. Titan battles compare the NNF.HF.AA() value
		/// against a fixed cost of 1.
		/// </summary>
		public void AJ(LevelConfiguration battle)
		{
			switch (this.controller.TeamEditPreparationType)
			{
			case TeamEditType.PveBattlePreparation:
			case TeamEditType.QuestBattlePreparation:
			{
				this.NF.OCF = ResourceType.PveEnergy;
				if (!this.IA.VFF || this.controller.NNF.PA.JA(GameLogicModifier.FreeBattle))
				{
					this.JA.SetActive(false);
					this.IA.IIF("teamedit.fight");
				}
				else
				{
					bool enoughEnergy = this.controller.NNF.CF.AA() >= battle.EnergyCost;
					this.JA.SetActive(!enoughEnergy && this.controller.NNF.IF.KA(RefillType.PveEnergy) != null);
					this.IA.IIF("teamedit.fight", HHA.IA(ResourceType.PveEnergy), (!enoughEnergy) ? TextColor.Bad : TextColor.Great, CQF.Z(battle.EnergyCost.ToString("D")));
				}
				break;
			}
			case TeamEditType.TitanBattlePreparation:
			{
				this.NF.OCF = ResourceType.AllianceEnergy;
				bool enoughEnergy = this.controller.NNF.HF.AA() >= 1;
				this.JA.SetActive(!enoughEnergy && this.controller.NNF.IF.KA(RefillType.AllianceEnergy) != null);
				this.IA.IIF("teamedit.fight", HHA.IA(ResourceType.AllianceEnergy), (!enoughEnergy) ? TextColor.Bad : TextColor.Great, CQF.Z("1"));
				break;
			}
			default:
				this.IA.IIF("teamedit.fight");
				break;
			}
		}

		public void FJ()
		{
			this.IA.IIF("common.expired");
			this.IA.UMA(false);
			this.JA.SetActive(false);
		}

		/// <summary>
		/// Round-trips the value through JOF.DA and then JOF.UA. KJ uses it on load and MJ uses it
		/// on save.
		/// </summary>
		private static T CloneData<T>(T data)
		{
			return JOF.UA<T>(JOF.DA(data, null));
		}

		/// <summary>
		/// Rebinds every slot widget of every team to the current teams data and marks the lazy
		/// lists for rebuild. heroList, troopItems and battleItems keep their old contents until
		/// the next Build call.
		/// </summary>
		public void JJ()
		{
			this.heroListBuilt = false;
			this.troopListBuilt = false;
			this.battleItemListBuilt = false;
			this.isAnimating = false;
			for (int k = 0; k < this.GA.Count; k++)
			{
				// team and slot are fresh copies per iteration because C# for-loop variables are
				// shared across iterations. Delegates capturing k or i directly would all see the
				// final value.
				int team = k;
				List<TeamMemberUi> list = this.GA[team].List;
				QMF teamData = this.teams[team];
				int count = list.Count;
				for (int i = 0; i < count; i++)
				{
					int slot = i;
					TeamMemberUi memberUi = list[slot];
					TeamMember member = teamData.TeamMembers[slot];
					memberUi.OnClickHero = delegate
					{
						// Clicks are ignored while the team carousel is moving, while the picker
						// is animating, or when this slot is already highlighted.
						if (this.CA.MovingToTarget || this.isAnimating || memberUi.HeroHighlighted || memberUi.IsHighlighted)
						{
							return;
						}
						this.selectedSlot = slot;
						for (int j = 0; j < count; j++)
						{
							list[j].HeroHighlighted = (j == slot);
							list[j].IsHighlighted = (j == slot);
							list[j].ShowCloseButton = true;
						}
						this.ShowHeroSelection(team, slot);
					};
					memberUi.SetHeroSlotEmpty(!member.AA);
					// Clearing a slot resets its roster entry to free and refreshes that entry's
					// view if it has one. It then clears the member through member.IA() and
					// animates the stats. KJ hides ShowCloseButton, and only the OnClickHero path
					// turns it on; that path calls ShowHeroSelection, which builds heroList before
					// this can run.
					memberUi.OnClickHeroClose = delegate
					{
						SQF<HeroRosterElementData, HeroRosterModalHero> pair = this.heroList.HA(member.OwnedHeroId);
						HeroRosterElementData entry = pair.Z;
						entry.IA = false;
						entry.FA = true;
						entry.EA = false;
						if (pair.KA != null)
						{
							pair.KA.UA();
						}
						this.teamsChanged = true;
						member.IA();
						memberUi.SetHeroSlotEmpty(false);
						this.UpdateTeamStats(false);
					};
					memberUi.OnClickTroop = delegate
					{
						if (this.CA.MovingToTarget || this.isAnimating || memberUi.TroopHighlighted)
						{
							return;
						}
						for (int j = 0; j < count; j++)
						{
							list[j].TroopHighlighted = (j == slot);
						}
						this.ShowTroopSelection(team, slot);
					};
					memberUi.OnClickTroopStat = delegate(TroopStat stat, RectTransform target)
					{
						if (this.CA.MovingToTarget || this.isAnimating)
						{
							return;
						}
						this.controller.MMI(stat, target);
					};
					// Only a slot with a hero gets its portrait and troop filled. When member.KA
					// is set, the troop shown is the hero element's entry in Battle.Z at level 1
					// instead of an owned troop.
					if (!member.AA)
					{
						HeroDefinition hero = this.controller.NNF.AF.YA(member.OwnedHeroId);
						HeroConfig heroConfig = this.controller.MPA.PA.Battle.Heroes[hero.Id];
						memberUi.FillHeroData(heroConfig, hero, this.controller.MPA.PA.CharacterLevelUp);
						memberUi.OnClickHeroInfo = delegate
						{
							this.controller.MXI(member.OwnedHeroId);
						};
						TroopState troop;
						if (member.KA)
						{
							troop = new TroopState
							{
								Id = this.controller.MPA.PA.Battle.Z[heroConfig.Element],
								Level = 1
							};
						}
						else
						{
							troop = this.controller.NNF.AF.SA(member.OwnedTroopId);
						}
						TroopConfiguration troopConfig = this.controller.MPA.PA.Battle.Troops[troop.Id];
						memberUi.FillTroopData(troopConfig, troop, this.controller.MPA.PA.TroopLevelUp);
					}
				}
				// Reopens the hero picker for a slot that was open before this rebind. KJ sets
				// selectedSlot to -1 first, so this applies only when JJ is called again later.
				if (team == this.controller.TeamSelectedId && this.selectedSlot >= 0)
				{
					for (int l = 0; l < count; l++)
					{
						list[l].IsHighlighted = (l == this.selectedSlot);
					}
					this.ShowHeroSelection(team, this.selectedSlot);
				}
			}
			// Battle items are auto-filled unless the DontAutoFillBattleItems modifier is active.
			this.RefreshBattleItems(!this.controller.NNF.PA.JA(GameLogicModifier.DontAutoFillBattleItems));
			this.CA.XA(new Action<int>(this.SelectTeam));
			this.CA.QA(this.controller.TeamSelectedId);
		}

		/// <summary>
		/// With autoFill, owned battle items are appended to every team in inventory order,
		/// skipping ids already present, until the team has EF.Count items. Example: 4 slots, team
		/// ["a"], owned [a,b,c,d,e] gives [a,b,c,d]. Without autoFill, items the player owns fewer
		/// than 1 of are dropped from the selected team only. Either way the main slots are then
		/// redrawn for the selected team.
		/// </summary>
		private void RefreshBattleItems(bool autoFill)
		{
			int count = this.EF.Count;
			if (autoFill)
			{
				List<LFI> ownedItems = this.controller.NNF.IF.AA(ItemType.Battle);
				int count2 = ownedItems.Count;
				for (int i = 0; i < this.teams.Count; i++)
				{
					QMF teamData = this.teams[i];
					for (int j = 0; j < count2; j++)
					{
						if (teamData.BattleItemIds.Count >= count)
						{
							break;
						}
						LFI item = ownedItems[j];
						if (!teamData.BattleItemIds.Contains(item.Id))
						{
							teamData.BattleItemIds.Add(item.Id);
							this.teamsChanged = true;
						}
					}
				}
			}
			else
			{
				// Walks backwards so RemoveAt does not shift entries that have not been checked
				// yet.
				for (int k = this.SelectedBattleItemIds.Count - 1; k >= 0; k--)
				{
					string itemId = this.SelectedBattleItemIds[k];
					if (this.controller.NNF.IF.Z(itemId) < 1)
					{
						this.SelectedBattleItemIds.RemoveAt(k);
						this.teamsChanged = true;
					}
				}
			}
			int num = 0;
			for (int l = 0; l < this.SelectedBattleItemIds.Count; l++)
			{
				string itemId = this.SelectedBattleItemIds[l];
				YGA itemUi = this.EF[l];
				// The count shown is the per-battle limit capped by the amount owned. Example:
				// limit 3 and 1 owned shows 1. This indexes EF by position, so the selected list
				// must not be longer than EF.
				itemUi.VEF(itemId, Mathf.Min(((BattleItemConfig)this.controller.MPA.PA.Inventory.Items[itemId]).AmountLimitPerBattle, this.controller.NNF.IF.Z(itemId)), 0);
				itemUi.gameObject.SetActive(true);
				this.JF[l].SetActive(false);
				num++;
			}
			for (int n = num; n < count; n++)
			{
				this.EF[n].gameObject.SetActive(false);
				this.JF[n].SetActive(true);
			}
		}

		/// <summary>
		/// Empties the selected team's battle items. Refreshing without autoFill then shows a
		/// placeholder in every slot.
		/// </summary>
		public void CJ()
		{
			this.SelectedBattleItemIds.Clear();
			this.RefreshBattleItems(false);
		}

		/// <summary>
		/// QJ closes the picker before the switch so nothing from the old team stays open.
		/// controller.OMI must run before the stats and battle item refresh, because both read the
		/// team at TeamSelectedId. Labels are 1-based: team 0 shows 1.
		/// </summary>
		private void SelectTeam(int team)
		{
			this.QJ();
			this.controller.OMI(team);
			for (int i = 0; i < this.HA.Count; i++)
			{
				this.HA[i].SetActive(i == team);
			}
			this.RA.VF("teamedit.team", team + 1);
			this.FA.VF("teamedit.team", team + 1);
			this.KF.gameObject.SetActive(this.controller.NNF.VA.RA);
			bool isDefenseTeam = team == this.defenseTeamId;
			if (isDefenseTeam)
			{
				this.AF.sprite = HHA.FA(IconType.DefenseOn);
			}
			else
			{
				this.AF.sprite = HHA.FA(IconType.DefenseOff);
			}
			this.UpdateTeamStats(true);
			this.RefreshBattleItems(false);
		}

		/// <summary>
		/// Shows cost as "cost/max", with the cost coloured TextColor.Bad when it exceeds the
		/// limit. Example: cost 12 with max 10 gives a bad "12" and a white "/10". Power animates
		/// from the previous teamPower unless instant is set or the value is unchanged. teamPower
		/// is stored afterwards so the next change animates from it.
		/// </summary>
		private void UpdateTeamStats(bool instant = false)
		{
			int maxCost = this.controller.NNF.DA.CA;
			int cost = this.controller.NNF.AF.XA(this.teams[this.controller.TeamSelectedId]);
			TextColor costColor = (cost <= maxCost) ? TextColor.Normal : TextColor.Bad;
			string text = JQF.GI(cost.ToString(), XYA.LA.QA(costColor)) + JQF.GI("/" + maxCost, Color.white);
			this.QA.KI(text);
			int power = this.controller.NNF.AF.LA(this.teams[this.controller.TeamSelectedId]);
			if (power != this.teamPower && !instant)
			{
				this.AnimatePower(this.teamPower, power);
			}
			else
			{
				this.DA.KI(power.ToString("D"));
			}
			this.teamPower = power;
		}

		/// <summary>
		/// Counts the power label over 0.6 s. A rise shows NA green and moving from y 0 to 120; a
		/// drop shows it red, flipped vertically, and moving from 120 to 0. The value is truncated:
		/// from 200 to 100 at progress 0.33 it shows 167. ChameleonUtil.JA receives
		/// sin(progress·π), which goes 0 → 1 at the midpoint → 0.
		/// </summary>
		private void AnimatePower(int from, int to)
		{
			bool increased = to > from;
			Vector2 startPosition = increased ? Vector2.zero : new Vector2(0f, 120f);
			Vector2 endPosition = increased ? new Vector2(0f, 120f) : Vector2.zero;
			this.NA.color = ((!increased) ? Color.red : Color.green);
			this.NA.rectTransform.localScale = ((!increased) ? new Vector3(1f, -1f, 1f) : Vector3.one);
			TaskManager.GA(this.arrowTag);
			MXF.Z(this, TaskObject.LA(0.6f, delegate(float progress)
			{
				int value = (int)Mathf.Lerp((float)from, (float)to, progress);
				this.DA.KI(value.ToString("D"));
				this.NA.rectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, progress);
				ChameleonUtil.JA(this.NA, Mathf.Sin(progress * 3.14159274f));
			}), new TaskTag[] { this.arrowTag });
		}

		/// <summary>
		/// Runs once until JJ clears the flag. Owned heroes are sorted with WA.AEF and wrapped as
		/// roster entries keyed by owned-hero key, all sharing OF's RectTransform as prefab. A
		/// rebuild replaces heroList entirely.
		/// </summary>
		private void BuildHeroList()
		{
			if (this.heroListBuilt)
			{
				return;
			}
			this.heroListBuilt = true;
			RectTransform prefab = this.OF.GetComponent<RectTransform>();
			List<OwnedHero> list = this.controller.NNF.AF.OwnedIdToHeroDefinitions.Values.ToList<OwnedHero>();
			list.Sort(new Comparison<OwnedHero>(this.WA.AEF));
			List<KeyValuePair<string, HeroRosterElementData>> entries = list.Select((OwnedHero hero) => new KeyValuePair<string, HeroRosterElementData>(hero.Key, new HeroRosterElementData
			{
				Prefab = prefab,
				I = hero.HeroDefinition
			})).ToList<KeyValuePair<string, HeroRosterElementData>>();
			this.heroList = new YQF<HeroRosterElementData, HeroRosterModalHero>(entries, this.FF, this.VA, true, null);
		}

		private int GetHeroPower(HeroDefinition hero)
		{
			return this.controller.MPA.PA.Battle.CA(hero);
		}

		/// <summary>
		/// Pools BA's children as troop items. Example: 5 children and 3 troops: the first loop
		/// hides indices 4, 3 and 2, the foreach reuses and reactivates 0 to 2, and XF is
		/// instantiated only for troops beyond the child count. With no troops the loop hides every
		/// child and then breaks when i goes below 0.
		/// </summary>
		private void BuildTroopList()
		{
			if (this.troopListBuilt)
			{
				return;
			}
			this.troopListBuilt = true;
			this.troopItems.Clear();
			int childCount = this.BA.childCount;
			int count = this.controller.NNF.AF.OwnedIdToTroopDefinitions.Count;
			for (int i = childCount - 1; i >= count - 1; i--)
			{
				if (i < 0)
				{
					break;
				}
				this.BA.GetChild(i).gameObject.SetActive(false);
			}
			int num = 0;
			List<GYA> list = new List<GYA>(count);
			foreach (KeyValuePair<string, VMF> current in this.controller.NNF.AF.OwnedIdToTroopDefinitions)
			{
				GYA troopItem;
				if (num >= childCount)
				{
					troopItem = UnityEngine.Object.Instantiate<GameObject>(this.XF).GetComponent<GYA>();
					troopItem.transform.SetParent(this.BA, false);
				}
				else
				{
					troopItem = this.BA.GetChild(num).GetComponent<GYA>();
					troopItem.gameObject.SetActive(true);
				}
				num++;
				TroopState troop = current.Value.TroopDefinition;
				troopItem.CJF = troop;
				troopItem.TJF = !this.controller.CDI;
				// troop is declared inside the foreach, so each item's delegate keeps its own
				// troop.
				troopItem.TC = delegate
				{
					this.controller.GJI(troop);
				};
				this.troopItems.Add(current.Key, troopItem);
				list.Add(troopItem);
			}
			// Moving each item to the last sibling in sorted order makes the child order match the
			// sort: highest rarity first.
			list.Sort(new Comparison<GYA>(this.CompareTroopRarity));
			foreach (GYA troopItem in list)
			{
				troopItem.transform.SetAsLastSibling();
			}
			LayoutRebuilder.MarkLayoutForRebuild(this.BA);
		}

		private int GetTroopRarity(string troopId)
		{
			return this.controller.MPA.PA.Battle.Troops[troopId].Rarity;
		}

		/// <summary>
		/// Sets flags on every roster entry for this slot: IA when the hero is in this slot, EA
		/// when it is in another slot of the team, FA when it is not in the team. Then the picker
		/// switches to the roster, scrolls to the top, and slides in only if it is not already
		/// open.
		/// </summary>
		private void ShowHeroSelection(int team, int slot)
		{
			this.BuildHeroList();
			List<SQF<HeroRosterElementData, HeroRosterModalHero>> list = this.heroList.EA;
			for (int i = 0; i < list.Count; i++)
			{
				SQF<HeroRosterElementData, HeroRosterModalHero> pair = list[i];
				string heroKey = pair.I;
				List<TeamMember> teamMembers = this.teams[team].TeamMembers;
				bool inTeam = teamMembers.Any((TeamMember m) => heroKey == m.OwnedHeroId);
				TeamMember slotMember = teamMembers[slot];
				bool inSlot = heroKey == slotMember.OwnedHeroId;
				HeroRosterElementData entry = pair.Z;
				entry.IA = inSlot;
				entry.EA = (inTeam && !inSlot);
				entry.FA = !inTeam;
				entry.CA = !this.controller.UMI;
				entry.AA = new Action<string>(this.controller.MXI);
				// Picking a hero first frees the slot's previous roster entry, if the slot had
				// one, and keeps its troop id. SetHero reuses that troop only when its element
				// matches the new hero.
				entry.KA = delegate(string heroId)
				{
					string previousTroopId = string.Empty;
					if (!slotMember.AA)
					{
						SQF<HeroRosterElementData, HeroRosterModalHero> previous = this.heroList.HA(slotMember.OwnedHeroId);
						previous.Z.IA = false;
						previous.Z.FA = true;
						previousTroopId = slotMember.OwnedTroopId;
						if (previous.KA != null)
						{
							previous.KA.UA();
						}
					}
					entry.IA = true;
					entry.FA = false;
					if (pair.KA != null)
					{
						pair.KA.UA();
					}
					this.SetHero(heroId, team, slot, previousTroopId);
					this.UpdateTeamStats(false);
				};
				if (pair.KA != null)
				{
					pair.KA.UA();
				}
			}
			this.WA.gameObject.SetActive(true);
			this.VA.gameObject.SetActive(true);
			this.BA.gameObject.SetActive(false);
			this.QF.SetActive(false);
			this.YA.content = this.VA;
			this.MA.VF(EQF.RA("teamedit.selecthero"));
			foreach (TeamMemberUi current in this.GA[this.controller.TeamSelectedId].List)
			{
				current.SetPortrait(true, true);
			}
			if (!this.PA.activeSelf)
			{
				this.YA.verticalNormalizedPosition = 1f;
				MXF.Z(this, this.AnimatePanel(true), new TaskTag[0]);
			}
		}

		/// <summary>
		/// Shows only troops whose element matches the slot's hero, so the slot must already hold a
		/// hero. RJF marks this slot's troop, ORF marks a troop held by any member of the team, and
		/// GJF is the inverse of RJF. QF is shown when the player owns no troops.
		/// </summary>
		private void ShowTroopSelection(int team, int slot)
		{
			this.BuildTroopList();
			foreach (KeyValuePair<string, GYA> current in this.troopItems)
			{
				string key = current.Key;
				GYA value = current.Value;
				List<TeamMember> members = this.teams[team].TeamMembers;
				TeamMember slotMember = members[slot];
				HeroDefinition hero = this.controller.NNF.AF.YA(slotMember.OwnedHeroId);
				ElementType element = this.controller.MPA.PA.Battle.Heroes[hero.Id].Element;
				ElementType element2 = this.controller.MPA.PA.Battle.Troops[value.CJF.Id].Element;
				if (element2 != element)
				{
					value.gameObject.SetActive(false);
				}
				else
				{
					value.gameObject.SetActive(true);
					bool selected = key == slotMember.OwnedTroopId;
					value.RJF = selected;
					bool used = false;
					foreach (TeamMember member in members)
					{
						if (key == member.OwnedTroopId)
						{
							used = true;
							break;
						}
					}
					value.ORF = used;
					value.GJF = !selected;
					// When the troop is already held by a team member, controller.VMI asks to
					// confirm. Equip swaps: the other slot gets this slot's current troop, then
					// this slot gets the chosen one with keepPreviousUsed set, because the old
					// troop now sits in the other slot. A free troop is equipped directly and the
					// stats refresh.
					value.LF = delegate
					{
						for (int i = 0; i < members.Count; i++)
						{
							TeamMember teamMember = members[i];
							if (key == teamMember.OwnedTroopId)
							{
								int otherSlot = i;
								this.controller.VMI(teamMember.OwnedHeroId, new EHA[]
								{
									new EHA("common.cancel"),
									new EHA("teamedit.equip", new Action(delegate
									{
										this.controller.RJI();
										this.SetTroop(slotMember.OwnedTroopId, team, otherSlot);
										this.EquipTroop(team, slot, value, key, slotMember.OwnedTroopId, true);
									}), ZHA.ButtonStyle.Normal, false)
								});
								return;
							}
						}
						this.EquipTroop(team, slot, value, key, slotMember.OwnedTroopId, false);
						this.UpdateTeamStats(false);
					};
				}
			}
			this.WA.gameObject.SetActive(false);
			this.VA.gameObject.SetActive(false);
			this.BA.gameObject.SetActive(true);
			this.QF.SetActive(this.troopItems.Count == 0);
			this.YA.content = this.BA;
			this.MA.VF(EQF.RA("teamedit.selecttroop"));
			foreach (TeamMemberUi memberUi in this.GA[this.controller.TeamSelectedId].List)
			{
				memberUi.SetPortrait(true, false);
			}
			if (!this.PA.activeSelf)
			{
				this.YA.verticalNormalizedPosition = 1f;
				MXF.Z(this, this.AnimatePanel(true), new TaskTag[0]);
			}
		}

		/// <summary>
		/// Marks the chosen item as selected and used, then writes it to the member. "default"
		/// means the slot had no owned troop, so there is no grid item to reset. Otherwise the
		/// previous item is unselected and loses its used mark unless it moved into another slot.
		/// </summary>
		private void EquipTroop(int team, int slot, GYA troopItem, string troopId, string previousTroopId, bool keepPreviousUsed)
		{
			troopItem.RJF = true;
			troopItem.ORF = true;
			troopItem.GJF = false;
			this.SetTroop(troopId, team, slot);
			if (previousTroopId != "default")
			{
				GYA previousItem = this.troopItems[previousTroopId];
				previousItem.RJF = false;
				previousItem.GJF = true;
				if (!keepPreviousUsed)
				{
					previousItem.ORF = false;
				}
			}
		}

		/// <summary>
		/// Slides IF and FF over 0.2 s. Showing moves IF from its height down to 0 and FF from
		/// minus its height up to 0; hiding reverses both. Example: IF height 400, showing,
		/// progress 0.5 puts IF at 200. Showing disables CA.OA and turns PA on at once.
		/// </summary>
		private IEnumerator AnimatePanel(bool show)
		{
			this.isAnimating = true;
			if (show)
			{
				this.CA.OA.enabled = false;
				this.PA.SetActive(true);
			}
			float num = this.IF.rect.height;
			float num2 = show ? num : 0f;
			float num3 = show ? 0f : num;
			float num4 = this.FF.rect.height;
			float num5 = show ? (-num4) : 0f;
			float num6 = show ? 0f : (-num4);
			// The delegate given to TaskObject.Current.XA snaps both panels to their end
			// positions. When hiding it also turns PA off and re-enables CA.OA, and it clears
			// isAnimating.
			TaskObject.Current.XA(delegate
			{
				this.IF.anchoredPosition = new Vector2(0f, num3);
				this.FF.anchoredPosition = new Vector2(0f, num6);
				if (!show)
				{
					this.CA.OA.enabled = true;
					this.PA.SetActive(false);
				}
				this.isAnimating = false;
			});
			yield return TaskObject.LA(0.2f, delegate(float progress)
			{
				this.IF.anchoredPosition = new Vector2(0f, Mathf.Lerp(num2, num3, progress));
				this.FF.anchoredPosition = new Vector2(0f, Mathf.Lerp(num5, num6, progress));
			});
		}

		/// <summary>
		/// Does nothing while the picker is animating or closed. Otherwise it clears selectedSlot
		/// and the highlights on every team, restores portraits, scrolls to the top and slides the
		/// picker out.
		/// </summary>
		public void QJ()
		{
			if (this.isAnimating || !this.PA.activeInHierarchy)
			{
				return;
			}
			this.selectedSlot = -1;
			foreach (XSF.TeamMemberUiList memberList in this.GA)
			{
				foreach (TeamMemberUi memberUi in memberList.List)
				{
					memberUi.IsHighlighted = false;
					memberUi.ShowInfoButton = true;
					memberUi.SetPortrait(false, false);
				}
			}
			this.YA.verticalNormalizedPosition = 1f;
			MXF.Z(this, this.AnimatePanel(false), new TaskTag[0]);
		}

		/// <summary>
		/// Puts the hero in the slot and resets OwnedTroopId to "default". The previous troop is
		/// kept, through SetTroop, only if it is a real owned troop of the new hero's element.
		/// Otherwise the element's default troop is shown at level 1. Example: a previous fire
		/// troop and a new water hero show the water default, and the id stays "default". The info
		/// and close delegates are rebound to this member.
		/// </summary>
		private void SetHero(string ownedHeroId, int team, int slot, string previousTroopId)
		{
			this.teamsChanged = true;
			TeamMember member = this.teams[team].TeamMembers[slot];
			member.OwnedHeroId = ownedHeroId;
			member.OwnedTroopId = "default";
			TeamMemberUi teamMemberUi = this.GA[team].List[slot];
			teamMemberUi.SetHeroSlotEmpty(true);
			HeroDefinition hero = this.controller.NNF.AF.YA(ownedHeroId);
			BattleConfiguration battle = this.controller.MPA.PA.Battle;
			HeroConfig heroConfig = battle.Heroes[hero.Id];
			bool hasTroop = !string.IsNullOrEmpty(previousTroopId) && previousTroopId != "default";
			TroopState troop;
			if (hasTroop)
			{
				troop = this.controller.NNF.AF.SA(previousTroopId);
			}
			else
			{
				troop = null;
			}
			TroopConfiguration troopConfig;
			if (hasTroop)
			{
				troopConfig = battle.Troops[troop.Id];
			}
			else
			{
				troopConfig = null;
			}
			if (troopConfig == null || troopConfig.Element != heroConfig.Element)
			{
				troopConfig = battle.Troops[battle.Z[heroConfig.Element]];
				troop = new TroopState
				{
					Id = troopConfig.Id,
					Level = 1
				};
			}
			else
			{
				this.SetTroop(previousTroopId, team, slot);
			}
			teamMemberUi.FillHeroData(heroConfig, hero, this.controller.MPA.PA.CharacterLevelUp);
			teamMemberUi.OnClickHeroInfo = delegate
			{
				this.controller.MXI(member.OwnedHeroId);
			};
			teamMemberUi.OnClickHeroClose = delegate
			{
				SQF<HeroRosterElementData, HeroRosterModalHero> pair = this.heroList.HA(member.OwnedHeroId);
				HeroRosterElementData entry = pair.Z;
				entry.IA = false;
				entry.FA = true;
				entry.EA = false;
				if (pair.KA != null)
				{
					pair.KA.UA();
				}
				this.teamsChanged = true;
				member.IA();
				teamMemberUi.SetHeroSlotEmpty(false);
				this.UpdateTeamStats(false);
			};
			teamMemberUi.FillTroopData(troopConfig, troop, this.controller.MPA.PA.TroopLevelUp);
			teamMemberUi.SetHeroSlotEmpty(true);
		}

		/// <summary>
		/// Writes the troop id and redraws the slot. When member.KA is set, the slot shows the hero
		/// element's entry in Battle.Z at level 1 instead of looking up an owned troop by
		/// ownedTroopId.
		/// </summary>
		private void SetTroop(string ownedTroopId, int team, int slot)
		{
			this.teamsChanged = true;
			TeamMember member = this.teams[team].TeamMembers[slot];
			member.OwnedTroopId = ownedTroopId;
			TeamMemberUi teamMemberUi = this.GA[team].List[slot];
			TroopLevelConfiguration troopLevelUp = this.controller.MPA.PA.TroopLevelUp;
			if (member.KA)
			{
				string id = this.controller.NNF.AF.YA(member.OwnedHeroId).Id;
				ElementType element = this.controller.MPA.PA.Battle.Heroes[id].Element;
				string id2 = this.controller.MPA.PA.Battle.Z[element];
				teamMemberUi.FillTroopData(this.controller.MPA.PA.Battle.Troops[id2], new TroopState
				{
					Id = id2,
					Level = 1
				}, troopLevelUp);
			}
			else
			{
				TroopState troop = this.controller.NNF.AF.SA(ownedTroopId);
				teamMemberUi.FillTroopData(this.controller.MPA.PA.Battle.Troops[troop.Id], troop, troopLevelUp);
			}
		}

		/// <summary>
		/// ChameleonUtil.GA is called on GF, then a new widget is created for every owned battle
		/// item, with HF shown when there are none. Each widget shows the amount owned minus the
		/// per-battle limit if the selected team has it equipped, with a floor of 0. Example: 5
		/// owned with limit 3 shows 2; 2 owned shows 0.
		/// </summary>
		private void BuildBattleItemList()
		{
			if (this.battleItemListBuilt)
			{
				return;
			}
			this.battleItemListBuilt = true;
			ChameleonUtil.GA(this.GF);
			this.battleItems.Clear();
			List<LFI> list = this.controller.NNF.IF.AA(ItemType.Battle);
			int count = list.Count;
			this.HF.SetActive(count <= 0);
			for (int i = 0; i < count; i++)
			{
				LFI item = list[i];
				YGA itemUi = UnityEngine.Object.Instantiate<GameObject>(this.LF).GetComponent<YGA>();
				string itemId = item.Config.Id;
				bool equipped = this.SelectedBattleItemIds.Contains(itemId);
				int limit = ((BattleItemConfig)item.Config).AmountLimitPerBattle;
				itemUi.VEF(itemId, Mathf.Max(0, item.Amount - (equipped ? limit : 0)), 0);
				itemUi.transform.SetParent(this.GF, false);
				this.battleItems.Add(itemId, itemUi);
				itemUi.PEF.LF = delegate
				{
					this.controller.QHF(EQF.RA(JQF.KJ(itemId)), this.controller.MPA.XF(itemId), itemUi.PEF.GetComponent<RectTransform>(), item.Config.Rarity);
				};
				// Equip is refused when the item is already selected or 4 are selected. Otherwise
				// it fills the first picker slot that is not equipped. The number of equipped
				// slots before it becomes the insert index, so the id list order matches the slot
				// order. Example: slots [eq, eq, empty, eq] insert at index 2.
				itemUi.LF = delegate
				{
					if (this.SelectedBattleItemIds.Contains(itemId))
					{
						this.controller.HHF(EQF.RA("teamedit.alreadyequipped"));
						return;
					}
					if (this.SelectedBattleItemIds.Count == 4)
					{
						this.controller.HHF(EQF.RA("teamedit.unequip"));
						return;
					}
					int position = 0;
					foreach (SelectedBattleItemUi selectedUi in this.CF)
					{
						if (selectedUi.ItemEquipped)
						{
							position++;
						}
						else
						{
							selectedUi.Set(itemId, this.controller.MPA.XF(itemId), Mathf.Min(item.Amount, limit), limit, delegate
							{
								this.UnequipBattleItem(itemId, item.Amount);
							});
							itemUi.KCF(Mathf.Max(0, item.Amount - limit), false, false);
							this.SelectedBattleItemIds.Insert(position, itemId);
							this.teamsChanged = true;
							break;
						}
					}
				};
			}
		}

		/// <summary>
		/// Builds the picker if needed and fills its slots in id order, capping each at min(owned,
		/// limit). Each unequip delegate captures the owned amount. The remaining slots are
		/// emptied, then RF opens and TA, UA and OA are hidden.
		/// </summary>
		private void ShowBattleItems()
		{
			this.BuildBattleItemList();
			int num = 0;
			for (int i = 0; i < this.SelectedBattleItemIds.Count; i++)
			{
				string itemId = this.SelectedBattleItemIds[i];
				BattleItemConfig bFI = (BattleItemConfig)this.controller.MPA.PA.Inventory.Items[itemId];
				int amount = this.controller.NNF.IF.Z(itemId);
				int amountMax = bFI.AmountLimitPerBattle;
				this.CF[i].Set(itemId, this.controller.MPA.XF(itemId), Mathf.Min(amount, amountMax), amountMax, delegate
				{
					this.UnequipBattleItem(itemId, amount);
				});
				num++;
			}
			for (int j = num; j < this.CF.Count; j++)
			{
				this.CF[j].SetEmpty();
			}
			this.RF.SetActive(true);
			this.TA.SetActive(false);
			this.UA.SetActive(false);
			this.OA.SetActive(false);
		}

		/// <summary>
		/// Closes the battle item picker: the main slots are redrawn without autoFill, which also
		/// drops items no longer owned, and TA, UA and OA are restored.
		/// </summary>
		public void VJ()
		{
			this.RefreshBattleItems(false);
			this.RF.SetActive(false);
			this.TA.SetActive(true);
			this.UA.SetActive(true);
			this.OA.SetActive(true);
		}

		/// <summary>
		/// Removes the first matching id from the selected team. A positive amount is written back
		/// to the picker widget's count. battleItems is filled here because every caller comes
		/// through ShowBattleItems or BuildBattleItemList.
		/// </summary>
		private void UnequipBattleItem(string itemId, int amount)
		{
			this.teamsChanged = true;
			this.SelectedBattleItemIds.Remove(itemId);
			if (amount > 0)
			{
				this.battleItems[itemId].KCF(amount, false, false);
			}
		}

		/// <summary>
		/// Without changes, onDone goes to GVN.I and nothing is saved. Otherwise the edited list is
		/// passed through CloneData and sent to controller.NMI together with the defense team index
		/// and onDone.
		/// </summary>
		public void MJ(Action onDone)
		{
			int defenseTeam = this.defenseTeamId;
			if (!this.teamsChanged)
			{
				GVN.I(onDone);
				return;
			}
			this.controller.NMI(XSF.CloneData<List<QMF>>(this.teams), defenseTeam, onDone);
		}

		private void SaveAndContinue(Action onDone)
		{
			this.MJ(onDone);
		}

		/// <summary>
		/// Saves when needed, then continues with controller.LMI.
		/// </summary>
		private void OnFightClicked()
		{
			this.SaveAndContinue(new Action(this.controller.LMI));
		}

		/// <summary>
		/// Saves when needed, then continues with controller.RJI.
		/// </summary>
		private void OnApplyClicked()
		{
			this.SaveAndContinue(new Action(this.controller.RJI));
		}

		/// <summary>
		/// Assigned to Z.TF in OnEnable. Unsaved changes route to controller.BMI instead of leaving
		/// through RJI.
		/// </summary>
		public void IE()
		{
			if (this.teamsChanged)
			{
				this.controller.BMI();
				return;
			}
			this.controller.RJI();
		}

		/// <summary>
		/// Re-sorts the roster with CompareHeroes and scrolls to the top. heroList must already be
		/// built.
		/// </summary>
		public void JE()
		{
			this.heroList.EA.Sort(new Comparison<SQF<HeroRosterElementData, HeroRosterModalHero>>(this.CompareHeroEntriesByPower));
			this.heroList.SA();
			this.YA.verticalNormalizedPosition = 1f;
		}

		/// <summary>
		/// Equal ids compare equal, and "nomad_female_archer" sorts before any other hero. The rest
		/// sort by descending power: powers 500 and 300 give 300.CompareTo(500) &lt; 0, so the 500
		/// hero comes first.
		/// </summary>
		private int CompareHeroes(HeroDefinition first, HeroDefinition second)
		{
			if (first.Id == second.Id)
			{
				return 0;
			}
			if (first.Id == "nomad_female_archer")
			{
				return -1;
			}
			if (second.Id == "nomad_female_archer")
			{
				return 1;
			}
			return this.GetHeroPower(second).CompareTo(this.GetHeroPower(first));
		}

		/// <summary>
		/// Reorders the troop grid children with CompareTroops. It works on whatever troopItems
		/// holds, so it does nothing before BuildTroopList.
		/// </summary>
		public void CE()
		{
			List<GYA> list = this.troopItems.Values.ToList<GYA>();
			list.Sort(new Comparison<GYA>(this.CompareTroops));
			foreach (GYA troopItem in list)
			{
				troopItem.transform.SetAsLastSibling();
			}
			LayoutRebuilder.MarkLayoutForRebuild(this.BA);
			this.YA.verticalNormalizedPosition = 1f;
		}

		/// <summary>
		/// The troop id from controller.KKJ() sorts first, and the rest sort by descending rarity.
		/// </summary>
		private int CompareTroops(GYA first, GYA second)
		{
			string text = this.controller.KKJ();
			if (first.CJF.Id == second.CJF.Id && first.CJF.Id == text)
			{
				return 0;
			}
			if (first.CJF.Id == text)
			{
				return -1;
			}
			if (second.CJF.Id == text)
			{
				return 1;
			}
			return this.GetTroopRarity(second.CJF.Id).CompareTo(this.GetTroopRarity(first.CJF.Id));
		}

		/// <summary>
		/// Puts "battle_field_aid" first. All other items compare equal, and List.Sort is unstable,
		/// so their relative order may change.
		/// </summary>
		public void HE()
		{
			List<KeyValuePair<string, YGA>> list = this.battleItems.ToList<KeyValuePair<string, YGA>>();
			list.Sort(new Comparison<KeyValuePair<string, YGA>>(this.CompareBattleItems));
			foreach (KeyValuePair<string, YGA> current in list)
			{
				current.Value.transform.SetAsLastSibling();
			}
			LayoutRebuilder.MarkLayoutForRebuild(this.GF);
			this.SA.verticalNormalizedPosition = 1f;
		}

		private int CompareBattleItems(KeyValuePair<string, YGA> first, KeyValuePair<string, YGA> second)
		{
			string text = "battle_field_aid";
			if (first.Key == second.Key && first.Key == text)
			{
				return 0;
			}
			if (first.Key == text)
			{
				return -1;
			}
			if (second.Key == text)
			{
				return 1;
			}
			return 0;
		}

		private void OnPowerInfoClicked()
		{
			// Opens the text popup anchored at XA.ZFF; the cost variant below anchors at LA.ZFF.
			this.controller.QHF(new EQF("teamedit.power"), new EQF("teampower.description"), this.XA.ZFF, 0);
		}

		private void OnCostInfoClicked()
		{
			this.controller.QHF(new EQF("teamedit.cost"), new EQF("teamcost.description"), this.LA.ZFF, 0);
		}

		/// <summary>
		/// Wraps both roster entries as OwnedHero, so the same WA.AEF comparison that ordered
		/// BuildHeroList applies after a sort change.
		/// </summary>
		private int CompareHeroEntries(SQF<HeroRosterElementData, HeroRosterModalHero> first, SQF<HeroRosterElementData, HeroRosterModalHero> second)
		{
			JGA sorter = this.WA;
			OwnedHero firstHero = new OwnedHero
			{
				Key = first.I,
				HeroDefinition = first.Z.I
			};
			return sorter.AEF(firstHero, new OwnedHero
			{
				Key = second.I,
				HeroDefinition = second.Z.I
			});
		}

		/// <summary>
		/// Descending rarity: rarity 4 sorts before 2 because 2.CompareTo(4) is negative.
		/// </summary>
		private int CompareTroopRarity(GYA first, GYA second)
		{
			return this.GetTroopRarity(second.CJF.Id).CompareTo(this.GetTroopRarity(first.CJF.Id));
		}

		private int CompareHeroEntriesByPower(SQF<HeroRosterElementData, HeroRosterModalHero> first, SQF<HeroRosterElementData, HeroRosterModalHero> second)
		{
			return this.CompareHeroes(first.Z.I, second.Z.I);
		}
	}
}
