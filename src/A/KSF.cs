using System;
using System.Collections.Generic;
using System.Linq;
using GameLogic;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Team editing: the player sets up the teams, and, when preparing a battle, starts it with the
	/// selected team. ECF sets what the screen prepares before it opens.
	/// </summary>
	public sealed class KSF : XTA
	{
		[SerializeField]
		[UsedImplicitly]
		private XSF view;

		[SXF]
		private OWA gameData;

		[SXF]
		private ALA state;

		[SXF]
		private CTF tutorial;

		private LevelId levelToStart;
		private string titanToAttack;
		private int questIndex;
		private LevelConfiguration stage;
		private bool refreshViewOnResume;

		public override string LA
		{
			get
			{
				return "TeamEditing";
			}
		}

		public override GameObject XMA
		{
			get
			{
				return view.gameObject;
			}
		}

		public override bool LMA
		{
			get
			{
				return true;
			}
		}

		public WNF NNF
		{
			get
			{
				return state.RXF;
			}
		}

		public OWA MPA
		{
			get
			{
				return gameData;
			}
		}

		public bool RefreshViewOnResume
		{
			get
			{
				return refreshViewOnResume;
			}
			set
			{
				refreshViewOnResume = value;
			}
		}

		public TeamEditType TeamEditPreparationType { get; private set; }

		public int TeamSelectedId { get; private set; }

		/// <summary>
		/// True during the first tutorials, which hide the hero info buttons.
		/// </summary>
		public bool UMI
		{
			get
			{
				TutorialType current = NNF.PA.CurrentTutorialType;
				return current == TutorialType.Onboarding || current == TutorialType.Troops;
			}
		}

		/// <summary>
		/// True while a tutorial step is shown.
		/// </summary>
		public bool CDI
		{
			get
			{
				return tutorial.PFJ != null;
			}
		}

		/// <summary>
		/// Sets what the screen prepares. A negative slot reuses the team the player used last.
		/// </summary>
		public void ECF(TeamEditType editType, LevelId level, string titanId, int questIndex = -1, int slot = -1)
		{
			NHF(ref view);
			levelToStart = level;
			titanToAttack = titanId;
			this.questIndex = questIndex;
			TeamEditPreparationType = editType;
			TeamSelectedId = slot < 0 ? NNF.ZA.LastTeamIdUsed : slot;
		}

		public override void GMA()
		{
			NHF(ref view);
			stage = null;
			switch (TeamEditPreparationType)
			{
				case TeamEditType.PveBattlePreparation:
					stage = MPA.PA.Map.IA(levelToStart);
					break;
				case TeamEditType.QuestBattlePreparation:
					stage = MPA.PA.Quests.KA(levelToStart).Level;
					break;
			}
			view.KJ(this, stage);
			RefreshViewOnResume = false;
			view.gameObject.SetActive(true);
		}

		/// <summary>
		/// The lists are rebuilt on resume only if something set the flag, and the flag is cleared
		/// first.
		/// </summary>
		public override void YMA()
		{
			view.AJ(stage);
			if (!RefreshViewOnResume)
			{
				return;
			}
			RefreshViewOnResume = false;
			view.JJ();
		}

		public override void QMA()
		{
			view.gameObject.SetActive(false);
		}

		/// <summary>
		/// Back asks to save unsaved edits, else closes the screen; it is always handled.
		/// </summary>
		public override bool DMA()
		{
			view.IE();
			return true;
		}

		public void OMI(int team)
		{
			TeamSelectedId = team;
		}

		public void RJI()
		{
			WW.YWF(null);
		}

		public void HHF(EQF message)
		{
			WW.NSF(message);
		}

		public void MMI(TroopStat stat, RectTransform anchor)
		{
			THA.IF(stat, anchor, WW);
		}

		public void GJI(TroopState troop)
		{
			WW.QWF(troop, true);
		}

		/// <summary>
		/// Asks to move a troop away from the hero who has it.
		/// </summary>
		public void VMI(string ownedHeroId, params EHA[] buttons)
		{
			WW.XWF(ownedHeroId, buttons);
		}

		/// <summary>
		/// Shows the hero with its level-up and upgrade options. Both save the teams before they
		/// open their screen.
		/// </summary>
		public void MXI(string ownedHeroId)
		{
			EHA[] buttons =
			{
				new EHA("hero.levelup", delegate
				{
					view.MJ(delegate
					{
						WW.YWF(null);
						WW.HGF(ownedHeroId);
					});
				}),
				new EHA("hero.upgrade", delegate
				{
					view.MJ(delegate
					{
						WW.YWF(null);
						WW.YGF(ownedHeroId);
					});
				})
			};
			WW.LWF(NNF.AF.YA(ownedHeroId), true, ownedHeroId, buttons);
		}

		/// <summary>
		/// Asks whether to save the edits: discard closes the screen as it is, save closes it once
		/// the teams are stored.
		/// </summary>
		public void BMI()
		{
			WW.WWF("TeamEditSaveChanges", EQF.RA("teamedit.savechanges.title"), EQF.RA("teamedit.savechanges.message"), DialogType.Normal,
				new EHA("common.discard", delegate
				{
					WW.YWF(null);
					RJI();
				}, ZHA.ButtonStyle.Red),
				new EHA("common.save", delegate
				{
					WW.YWF(null);
					view.MJ(RJI);
				}));
		}

		/// <summary>
		/// Stores the teams when they are valid and then runs onDone; a team set over the cost
		/// limit or an empty defense team is refused with a dialog.
		/// </summary>
		public void NMI(List<QMF> teams, int defenseTeam, Action onDone)
		{
			switch (NNF.AF.GA(teams, defenseTeam))
			{
				case OperationResult.Ok:
					state.UpdateTeams(teams, defenseTeam);
					GVN.I(onDone);
					break;
				case OperationResult.NotEnoughTeamCost:
					WW.WWF("NotEnoughTeamCost", EQF.RA("teamedit.insufficientteamcost.title"), EQF.RA("teamedit.insufficientteamcost.message"));
					break;
				case OperationResult.EmptyDefense:
					WW.WWF("EmptyTeamSelected", EQF.RA("teamedit.emptyteam.defense.title"), EQF.RA("teamedit.emptyteam.defense.message2"));
					break;
			}
		}

		/// <summary>
		/// Starts the prepared battle with the selected team. An empty team is refused.
		/// </summary>
		public void LMI()
		{
			if (NNF.AF.Teams[TeamSelectedId].IsEmpty())
			{
				WW.WWF("EmptyTeamSelected", EQF.RA("teamedit.emptyteam.startbattle.title"), EQF.RA("teamedit.emptyteam.startbattle.message"));
				return;
			}
			switch (TeamEditPreparationType)
			{
				case TeamEditType.PveBattlePreparation:
					WW.IYF(levelToStart, TeamSelectedId);
					break;
				case TeamEditType.TitanBattlePreparation:
					WW.EYF(titanToAttack, TeamSelectedId);
					break;
				case TeamEditType.QuestBattlePreparation:
					WW.CYF(levelToStart, questIndex, TeamSelectedId);
					break;
			}
		}

		/// <summary>
		/// The troop the troops tutorial points at: the player's first troop while that tutorial
		/// runs, none otherwise.
		/// </summary>
		public string KKJ()
		{
			if (NNF.PA.CurrentTutorialType != TutorialType.Troops)
			{
				return null;
			}
			return NNF.AF.OwnedIdToTroopDefinitions.Values.Select(troop => troop.TroopDefinition.Id).FirstOrDefault();
		}
	}
}
