/*
 * Drives the map screen. ECF prepares the map view IG and stores the last battle result, then GMA
 * shows the view and either starts a province tutorial or subscribes to the rating prompt and
 * schedules the battle hints. QMA later undoes both the subscription and the visibility. Level
 * taps go through GDI, which gives tutorial state, outpost rules and first-elite intros precedence
 * over the plain EGF call. OMA reads the current tutorial step from RC and either points at a map
 * element or jumps RC to a later step when the player's progress already covers the current one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Characters;
using GameLogic.Tutorials;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed partial class ICF : XTA, ZWF
	{
		/// <summary>
		/// Map view; its GameObject is the screen root returned by XMA and is toggled by GMA and
		/// QMA.
		/// </summary>
		[SerializeField]
		private TCF IG;

		[SXF]
		private OWA KA;

		[SXF]
		private ALA AH;

		[SXF]
		private CTF RC;

		[SXF]
		private ServerConnection IA;

		[SXF]
		private TQA LS;

		/// <summary>
		/// Set by WDI and consumed by the next ECF call, which passes it to IG.XF; GMA resets it,
		/// so a WDI call only affects the ECF that precedes the next show.
		/// </summary>
		private bool preserveMapState;
		/// <summary>
		/// Mirrors lastBattleResult != null as of the last ECF; GMA schedules ShowBattleHints only
		/// when set, which keeps lastBattleResult non-null inside it.
		/// </summary>
		private bool hasBattleResult;
		private VZF lastBattleResult;
		private bool skipDefeatHint;

		/// <summary>
		/// Initializes a new instance.
		/// </summary>
		public ICF()
		{
		}

		public override string LA
		{
			get { return "Map"; }
		}

		public override GameObject XMA
		{
			get { return IG.gameObject; }
		}

		public override bool LMA
		{
			get { return true; }
		}

		public override bool PMA
		{
			get { return true; }
		}

		public WNF NNF
		{
			get { return AH.RXF; }
		}

		public XNF PNF
		{
			get { return KA.PA; }
		}

		public VSA IDI
		{
			get { return KA.VA; }
		}

		public TQA JDI
		{
			get { return LS; }
		}

		public bool EDI
		{
			// True only when alliances are enabled in config, LS.EZF holds and the player has no
			// current alliance.
			get { return KA.PA.Alliance.Enabled && LS.EZF && LS.CurrentAlliance == null; }
		}

		public bool CDI
		{
			// True while RC has an active tutorial step; rating prompts and the tutorial starters
			// check this to stay out of the way of a running tutorial.
			get { return this.RC.PFJ != null; }
		}

		public void ECF(VZF battleResult, bool suppressDefeatHint)
		{
			// IG is refreshed by reference before use, and configured before the result fields are
			// stored; CompletesProvince reads the argument, not lastBattleResult.
			this.NHF<TCF>(ref IG);
			IG.XF(this, KA.BA, preserveMapState, this.CompletesProvince(battleResult));
			this.lastBattleResult = battleResult;
			this.skipDefeatHint = suppressDefeatHint;
			hasBattleResult = battleResult != null;
		}

		public override void GMA()
		{
			this.preserveMapState = false;
			this.IG.gameObject.SetActive(true);
			// A started province tutorial takes precedence: the rating handler is not subscribed
			// and no battle hints are scheduled. QMA's unsubscribe is then a no-op, as removing an
			// absent handler is for C# events.
			if (this.TryStartProvinceTutorial())
			{
				return;
			}
			UniRate.Instance.OnPromptedForRating += this.HandlePromptedForRating;
			this.PromptForRating();
			if (this.hasBattleResult)
			{
				MXF.I(this, new Action(this.ShowBattleHints));
			}
		}

		private void PromptForRating()
		{
			if (this.lastBattleResult == null || CDI)
			{
				return;
			}
			// StartTime and OTF.JA share a unit, and the prompt is only considered while this gap
			// is under 1209600 of it, after a battle with Z set, and when UniRate agrees.
			long elapsed = OTF.JA - this.AH.RXF.StartTime;
			if (elapsed < 1209600L && this.lastBattleResult.Z && UniRate.Instance.ShouldPromptForRating())
			{
				UniRate.Instance.PromptIfNetworkAvailable();
			}
		}

		private void HandlePromptedForRating()
		{
			WW.LSF();
		}

		public override void QMA()
		{
			UniRate.Instance.OnPromptedForRating -= this.HandlePromptedForRating;
			this.IG.gameObject.SetActive(false);
			this.IG.QI();
		}

		public override bool DMA()
		{
			// Back is always reported as handled: from the world view it goes to WW.MHF.CFI, from
			// a province view IG.FI(true) returns to the world, as ShowWorld does.
			if (IG.ShowingWorld)
			{
				this.WW.MHF.CFI();
			}
			else
			{
				this.IG.FI(true);
			}
			return true;
		}

		public void GDI(LevelId levelId)
		{
			// Input is swallowed while a step that must be driven by the tutorial arrow is active
			// (see PDI).
			if (this.PDI())
			{
				return;
			}
			if (this.TryStartTroopsTutorial(levelId))
			{
				this.OMA();
				return;
			}
			// Levels with KA set need NNF.VA.RA; without it a dialog offers a button that calls
			// WW.MYF(false) instead of entering the level.
			if (this.PNF.Map.IA(levelId).KA)
			{
				if (this.NNF.VA.RA)
				{
					// The first-outpost intro runs once: after YSF, the tutorial is recorded
					// through ELF, DYF runs with the last result, and only then does CGF open the
					// level.
					if (!this.AH.RXF.PA.IA(SimpleTutorialType.FirstOutpost))
					{
						this.WW.YSF(this.KA.IF.NC, delegate
						{
							this.AH.ELF(SimpleTutorialType.FirstOutpost);
							this.WW.DYF(this.lastBattleResult, false, delegate
							{
								this.WW.CGF(levelId);
							});
						});
					}
					else
					{
						this.WW.CGF(levelId);
					}
				}
				else
				{
					EHA[] buttons = new EHA[] { new EHA("common.go", delegate
						{
							WW.MYF(false);
						}, ZHA.ButtonStyle.Normal, false) };
					WW.WWF("RaidsUnavailable", EQF.RA("outpost.missingwatchtower.title"), EQF.RA("outpost.missingwatchtower.message"), DialogType.Normal, buttons);
				}
			}
			else if (!this.AH.RXF.PA.IA(SimpleTutorialType.FirstEliteBattle) && this.SDI(levelId))
			{
				this.WW.YSF(this.KA.IF.PC, delegate
				{
					this.AH.ELF(SimpleTutorialType.FirstEliteBattle);
					this.WW.DYF(this.lastBattleResult, false, delegate
					{
						this.WW.EGF(levelId);
					});
				});
			}
			else
			{
				this.WW.EGF(levelId);
			}
		}

		public void AYF(string value)
		{
			if (this.PDI())
			{
				return;
			}
			this.WW.AYF(value);
		}

		public bool YDI(LevelId levelId)
		{
			// True when any boss on the level maps, by its Id, to an enemy of type BigBoss.
			return this.PNF.Map.IA(levelId).BossEnemyDefinitions.Any((HMF boss) => this.PNF.Battle.Enemies[boss.Id].Type == EnemyType.BigBoss);
		}

		public bool SDI(LevelId levelId)
		{
			LevelConfiguration level = this.PNF.Map.IA(levelId);
			// Elite status can come from either a boss definition or a common enemy id; either one
			// is enough.
			return level.BossEnemyDefinitions.Any((HMF boss) => this.PNF.Battle.Enemies[boss.Id].Type == EnemyType.Elite) || level.CommonEnemyIds.Any((string enemyId) => this.PNF.Battle.Enemies[enemyId].Type == EnemyType.Elite);
		}

		public void WDI()
		{
			this.preserveMapState = true;
		}

		public void TDI()
		{
			this.IG.II();
		}

		private void ShowCurrentProvince()
		{
			LevelId currentLevel = this.NNF.BA.CurrentLevelId;
			this.IG.UI(currentLevel.ProvinceId);
		}

		public void ODI(LevelId levelId)
		{
			this.IG.UI(levelId.ProvinceId);
		}

		public void IGF()
		{
			bool showingWorld = IG.ShowingWorld;
			HZA layout = this.WW.MHF;
			HZA.LayoutMode mode;
			if (showingWorld)
			{
				mode = HZA.LayoutMode.MapWorld;
			}
			else
			{
				mode = HZA.LayoutMode.MapProvince;
			}
			// Layout mode follows the view currently shown; ShowWorld is passed as the callback.
			layout.JFI(mode, new Action(this.ShowWorld), true, false);
		}

		private bool CompletesProvince(VZF battleResult)
		{
			// Lost results (Z clear, which ShowBattleHints treats as defeat) and Titan battles
			// never complete a province.
			if (battleResult == null || !battleResult.Z || battleResult.BA == BattleType.Titan)
			{
				return false;
			}
			LevelId levelId = battleResult.I;
			MapConfiguration map = this.KA.PA.Map;
			List<LevelConfiguration> levels = map.Levels;
			// Example: a win on the level at index 4 checks levels[5]; if that level's ProvinceId
			// differs the province is complete. A win on the final level gives nextIndex == Count
			// and returns false.
			int nextIndex = map.IA(levelId).Z + 1;
			if (nextIndex >= levels.Count)
			{
				return false;
			}
			LevelId nextLevelId = levels[nextIndex].I;
			return nextLevelId.ProvinceId != levelId.ProvinceId;
		}

		private void TryShowResourceHint()
		{
			// Checks Iron, then Food, then Recruits, stopping at the first whose LA check passes
			// and whose TTF call returns true, so at most one hint is shown per call.
			RZF resources = this.AH.RXF.VA;
			if (resources.LA(ResourceType.Iron) && WW.TTF(ResourceType.Iron))
			{
				return;
			}
			if (resources.LA(ResourceType.Food) && WW.TTF(ResourceType.Food))
			{
				return;
			}
			if (resources.LA(ResourceType.Recruits))
			{
				WW.TTF(ResourceType.Recruits);
			}
		}

		public void QDI()
		{
			WW.MTF(EQF.RA("titan.advert.message"), new EHA[] { new EHA("alliance.join", new Action(this.OpenAllianceJoin), ZHA.ButtonStyle.Normal, false) });
		}

		private bool TryStartProvinceTutorial()
		{
			if (LLA.FNF || this.RC.PFJ != null)
			{
				return false;
			}
			LevelId currentLevel = this.NNF.BA.CurrentLevelId;
			// Walks provinces in the order FA.Keys yields, stopping at the current province unless
			// the current level IsAfterLast; the first earlier province with PA.CA set gets its
			// tutorial started and run via MXF.I.
			foreach (string provinceId in this.KA.BA.FA.Keys)
			{
				if (currentLevel.ProvinceId == provinceId && !currentLevel.IsAfterLast)
				{
					break;
				}
				if (this.AH.RXF.PA.CA(provinceId))
				{
					this.RC.JLF(provinceId);
					MXF.I(this, new Action(this.RC.GIJ));
					return true;
				}
			}
			return false;
		}

		private bool TryStartTroopsTutorial(LevelId levelId)
		{
			if (LLA.FNF)
			{
				return false;
			}
			if (RC.PFJ != null)
			{
				return false;
			}
			OTA tutorialLevels = KA.IF;
			// Only the configured troops level starts this tutorial, and only when
			// PA.FA(TutorialType.Troops) holds; GDI then calls OMA to show the first step.
			if (LevelId.EqualsImpl(levelId, tutorialLevels.SC) && AH.RXF.PA.FA(TutorialType.Troops))
			{
				this.RC.AIJ();
				return true;
			}
			return false;
		}

		public bool PDI()
		{
			TutorialStep step = this.RC.PFJ;
			if (step == null)
			{
				return false;
			}
			// GDI and AYF ignore input only while one of these two step ids is active.
			List<string> blockingSteps = new List<string> { "map_select_level", "battle_1_2_start" };
			return blockingSteps.Contains(step.Id);
		}

		public void OMA()
		{
			TutorialStep step = this.RC.PFJ;
			// With no step, WW.AWF is called; step ids not listed below do nothing.
			if (step == null)
			{
				WW.AWF();
				return;
			}
			string id = step.Id;
			switch (id)
			{
			case "newhero_open_level":
				LevelId newHeroLevel = this.KA.IF.EC;
				IG.UI(newHeroLevel.ProvinceId);
				WW.BSF(IG.LI(newHeroLevel.Index), () => this.ContinueTutorial(), ArrowPosition.TopRight, null, TextAnchor.MiddleCenter, true, false);
				break;
			case "map_select_level":
				this.ShowCurrentProvince();
				WW.BSF(IG.LI(0), () => this.ContinueTutorial(), ArrowPosition.Right, null, TextAnchor.MiddleCenter, true, false);
				break;
			case "troops_start":
				IG.UI(KA.IF.SC.ProvinceId);
				WW.MSF(() => this.ContinueTutorial(), EQF.RA(JQF.PJ(id)), TextAnchor.MiddleCenter, null, TextAnchor.UpperCenter, true);
				break;
			case "levelup_start":
				IG.UI(KA.IF.EC.ProvinceId);
				WW.MSF(() => this.ContinueTutorial(), EQF.RA(JQF.PJ(id)), TextAnchor.MiddleCenter, null, TextAnchor.UpperCenter, true);
				break;
			case "levelup_completed":
				this.FinishTutorialStep();
				break;
			case "troops_open_summon":
				IG.FI(false);
				WW.BSF(WW.MHF.VAI, () => this.ContinueTutorial(), ArrowPosition.Left, null, TextAnchor.MiddleCenter, true, true);
				break;
			case "open_roster":
				// When any owned hero already has Level above 1, the level-up part is skipped by
				// jumping straight to battle_1_4_start; open_roster_upgrade does the same with
				// AscensionLevel and battle_1_5_start.
				if (AH.RXF.AF.OwnedIdToHeroDefinitions.Values.Any((OwnedHero hero) => hero.HeroDefinition.Level > 1))
				{
					JLA.YDF("Skipping level up tutorial since hero is already leveled up!");
					JumpToTutorialStep("battle_1_4_start");
				}
				else
				{
					IG.FI(false);
					WW.MHF.GII(0);
					WW.BSF(WW.MHF.KFI, () => this.ContinueTutorial(), ArrowPosition.Up, EQF.RA(JQF.PJ(id)), TextAnchor.MiddleCenter, true, true);
				}
				break;
			case "open_roster_upgrade":
				if (AH.RXF.AF.OwnedIdToHeroDefinitions.Values.Any((OwnedHero hero) => hero.HeroDefinition.AscensionLevel > 1))
				{
					JLA.YDF("Skipping ascension tutorial since hero is already ascended!");
					JumpToTutorialStep("battle_1_5_start");
				}
				else
				{
					IG.FI(false);
					WW.MHF.GII(0);
					WW.BSF(WW.MHF.KFI, () => this.ContinueTutorial(), ArrowPosition.Up, EQF.RA(JQF.PJ(id)), TextAnchor.MiddleCenter, true, true);
				}
				break;
			case "troops_select_level":
				LevelId troopsLevel = this.KA.IF.SC;
				IG.UI(troopsLevel.ProvinceId);
				WW.BSF(IG.LI(troopsLevel.Index), () => this.ContinueTutorial(), ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, false);
				break;
			case "troops_claim_summon":
				IG.FI(false);
				break;
			case "battle_1_2_start":
				// If level 1 of province_1 is already beaten, the tutorial jumps to
				// start_training_camp_tutorial and RC.SIJ runs; otherwise the marker tap shows
				// YSF, then WW.AWF, advances RC and opens the level via IYF.
				LevelId firstBattleLevel = new LevelId("province_1", 1);
				if (NNF.BA.FA(firstBattleLevel))
				{
					JumpToTutorialStep("start_training_camp_tutorial");
					this.RC.SIJ();
				}
				else
				{
					ZDI(firstBattleLevel, ArrowPosition.Right, () => this.WW.YSF(this.KA.IF.IC, delegate
					{
						this.WW.AWF();
						this.RC.EIJ(false);
						this.WW.IYF(firstBattleLevel, 0);
					}));
				}
				break;
			case "battle_1_4_start":
				LevelId rosterBattleLevel = new LevelId("province_1", 3);
				if (NNF.BA.FA(rosterBattleLevel))
				{
					JumpToTutorialStep("open_roster_upgrade");
					this.RC.SIJ();
				}
				else
				{
					ZDI(rosterBattleLevel, ArrowPosition.Up, () => this.ContinueTutorial());
				}
				break;
			case "battle_1_5_start":
				LevelId ascensionBattleLevel = new LevelId("province_1", 4);
				if (NNF.BA.FA(ascensionBattleLevel))
				{
					JumpToTutorialStep("province_1_dialog_1");
				}
				else
				{
					ZDI(ascensionBattleLevel, ArrowPosition.Down, () => this.ContinueTutorial());
				}
				break;
			}
		}

		/// <summary>
		/// The three step transitions share WW.KWF first and differ only in the RC call:
		/// EIJ(false), EIJ(true) or CIJ with an explicit step id.
		/// </summary>
		private void ContinueTutorial()
		{
			this.WW.KWF();
			this.RC.EIJ(false);
		}

		private void FinishTutorialStep()
		{
			WW.KWF();
			RC.EIJ(true);
		}

		private void JumpToTutorialStep(string stepId)
		{
			WW.KWF();
			this.RC.CIJ(stepId);
		}

		/// <summary>
		/// Points at the level's marker on the province map; clicking the marker runs onClick.
		/// </summary>
		private void ZDI(LevelId level, ArrowPosition arrow, Action onClick)
		{
			WW.BSF(IG.LI(level.Index), onClick, arrow, null, TextAnchor.MiddleCenter, true, false);
		}

		private void ShowBattleHints()
		{
			// Nothing is shown unless WW.BHF holds; wins get a resource hint, while defeats get
			// the two-button dialog only for PvE battles when ECF was not told to suppress it.
			if (!WW.BHF)
			{
				return;
			}
			if (this.lastBattleResult.Z)
			{
				this.TryShowResourceHint();
			}
			else
			{
				if (lastBattleResult.BA != BattleType.PvE || skipDefeatHint)
				{
					return;
				}
				EHA[] buttons = new EHA[]
					{
						new EHA("map.defeathint.getheroes", new Action(this.OpenHeroRecruitment), ZHA.ButtonStyle.Normal, false),
						new EHA("map.defeathint.upgradeheroes", new Action(this.OpenHeroUpgrade), ZHA.ButtonStyle.Normal, false)
					};
				WW.WWF("Defeat Hint", EQF.RA("map.defeathint.title"), EQF.RA("map.defeathint.message"), DialogType.Normal, buttons);
			}
		}

		private void ShowWorld()
		{
			IG.FI(true);
		}

		private void OpenAllianceJoin()
		{
			WW.YWF(() => this.WW.OSF());
		}

		private void OpenHeroRecruitment()
		{
			WW.YWF(() => this.WW.FSF());
		}

		private void OpenHeroUpgrade()
		{
			WW.YWF(() => this.WW.RGF());
		}
	}
}
