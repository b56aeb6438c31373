/*
 * Runs the presentation side of a battle for several battle types (PvE, PvP, Titan, Quest and
 * onboarding). One of the Start methods, BeforeQuestBattleMethod or OnboardingTutorial must run
 * first, because they build battleController, which nearly every property and input method reads.
 * This view passes itself to the controller's construction and implements OVF and WAF, so logic
 * callbacks come back into the State Progression methods. Each of those queues a named BattleView
 * routine in DelegateHolder. User input is forwarded to battleController unless IsGameMaster
 * already holds. A progression counter drives tutorial overlays, and a resumable timer feeds the
 * Titan and PvP time limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using A;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using GameUI.View.Battle;
using GameUI.Controller;
using JetBrains.Annotations;
using P31RestKit;
using UnityEngine;

namespace GameUI.View.Battle
{
	/// <summary>
	/// Focuses on the presentation logic keeping track of UI state and playing back actions of the logic layer
	/// </summary>
	public sealed class Battle : BaseView, IDelegateHolder, OVF, WAF
	{
		#region Local Fields

		/// <summary>
		/// Queue for view routines: logic callbacks add them by name with KA.
		/// ResetDictumCameraTimeValues clears it through JA, and its EA text is part of
		/// LogBattleState's dump.
		/// </summary>
		YLF DelegateHolder = new YLF();

		static float DictumCameraStartTime = 0;
		static long DictumBattleTimeTotal = 0;

		#endregion
		#region Editor Parameters

		/// <summary>
		/// Every battle-start method passes this field by ref to NHF before resetting timers and
		/// building the controller.
		/// </summary>
		[UsedImplicitlyAttribute]
		[SerializeField]
		CKF BattleView;

		#endregion

		#region Local Variables

		/// <summary>
		/// When false, BattleTime reads 0 and the three-finger state dump is disabled. Created
		/// clears it, and RestoreCameraTimerDictum sets it.
		/// </summary>
		bool ContinueCameraTimerOnEnableDictum = false;
		/// <summary>
		/// The OTF.JA value captured when the timer was last restored. BattleTime is the distance
		/// from this value to OTF.JA.
		/// </summary>
		long DictumCameraStartTime2;
		EVF battleController;
		/// <summary>
		/// Set by OnboardingTutorial and run through GVN.I when EndBattle handles an onboarding
		/// battle.
		/// </summary>
		Action onBoardingTutorialCompletion;
		/// <summary>
		/// While true, IsMoveBlockedByTutorial rejects every move. The message's close callback
		/// clears it.
		/// </summary>
		bool isWaitingForTutorialMessage;
		bool isShowingHandTutorial;
		/// <summary>
		/// The two cells of the swap the hand tutorial asks for. While isShowingHandTutorial is
		/// set, moves other than this swap are blocked.
		/// </summary>
		NUF handTutorialFrom;
		NUF handTutorialTo;
		bool isRevengeBattle;
		/// <summary>
		/// Taken from the titan in StartTitanBattle. TitanSecondsLeft never reports more than
		/// escapeTime minus OTF.JA.
		/// </summary>
		long escapeTime;
		bool isShowingBanner;
		/// <summary>
		/// Snapshot of XP and resources taken in Created, then passed to the PvP, PvE and Quest
		/// result screens.
		/// </summary>
		PAF dictumPlayerResourcesInfo;
		/// <summary>
		/// Goes up once per ShowSpecificTutorialStep call while a tutorial is active, so the first
		/// call sees 1. The BattleN tutorials map this value to their steps.
		/// </summary>
		int dictumDictumTutorialBattleProgressionCounter;
		bool specialTutorialShown;
		/// <summary>
		/// DateTime ticks of the last state dump, or of the last frame without a three-finger
		/// touch.
		/// </summary>
		long lastStateDumpTicks;
		#endregion

		/// <summary>
		/// Registers two extra named routines, one from BattleView.CWI and one from
		/// DelegateHolder.IA.
		/// </summary>
		void IDelegateHolder.AssignDelegates ()
		{
			DelegateHolder.KA ("DarkLordKilledParty", BattleView.CWI ());
			DelegateHolder.KA ("ClearRoutines", DelegateHolder.IA ());
		}

		#region Injected Fields

		[SXF] OWA world;
		[SXF] ALA game;
		[SXF] UOF Analytics;
		[SXF] CTF tutorials;

		#endregion

		#region Overrides

		public override string Name {
			get { return "Battle"; }
		}

		public override GameObject GameObject {
			get { return BattleView.gameObject; }
		}

		public override bool IsFullScreen {
			get { return true; }
		}

		public override bool AllowsUserInput {
			get { return true; }
		}

		public override PlaylistType MusicMood {
			get {
				return Type == GameLogic.Battle.BattleType.Quest ? PlaylistType.Quest : base.MusicMood;
			}
		}

		#endregion

		/// <summary>
		/// True when the logic state reports ME(), when a Titan battle has no seconds left, or when
		/// a PvP battle has no seconds left. For example, PvP with PvpSecondsLeft at 0 counts even
		/// if the logic has not ended. Input methods ignore calls while this holds.
		/// </summary>
		public bool IsGameMaster {
			get { return battleController.State.ME () || (Type == GameLogic.Battle.BattleType.Titan && TitanSecondsLeft <= 0) || (Type == GameLogic.Battle.BattleType.PvP && PvpSecondsLeft <= 0); }
		}
		public List<UVF> Heroes {
			get { return battleController.State.Heroes; }
		}

		public List<TVF> Enemies {
			get { return battleController.State.LI; }
		}

		public int CurrentWave {
			get { return battleController.State.CurrentWave; }
		}

		public int WavesCount {
			get { return battleController.State.XI; }
		}

		public bool IsLastWave {
			// An onboarding level with index 2 never counts as the last wave. For example, with
			// CurrentWave 3 and WavesCount 3 this is true except on onboarding index 2.
			get { return CurrentWave >= WavesCount && (Type != GameLogic.Battle.BattleType.OnBoardingTutorial || battleController.State.DI.Index != 2); }
		}

		public Dictionary<string, FII> Items {
			get { return battleController.State.Items; }
		}

		public OWA World {
			get {
				return world;
			}
		}

		public WNF Descriptor {
			get {
				return game.RXF;
			}
		}

		public GameLogic.Battle.BattleType Type {
			get {
				return battleController.State.II;
			}
		}

		public bool IsOnBoardingTutorial {
			// False only for onboarding battles on level indexes 0 to 3. It is true for every
			// other battle type and for onboarding index 4 and up.
			get { return Type != GameLogic.Battle.BattleType.OnBoardingTutorial || battleController.State.DI.Index >= 4; }
		}

		public bool IsAnyTutorial {
			get {
				// Needs an active tutorial and PA.IA returning false for the Onboarding type.
				return tutorials.PFJ != null && !game.RXF.PA.IA (GameLogic.Tutorials.TutorialType.Onboarding);
			}
		}

		public bool IsOnBoardingTutorialSpecificStep {
			get {
				return IsAnyTutorial && Type == GameLogic.Battle.BattleType.OnBoardingTutorial && LevelId.Index < 4;
			}
		}

		public LevelId LevelId {
			get { return battleController.State.DI; }
		}

		/// <summary>
		/// Elapsed OTF.JA since RestoreCameraTimerDictum, or 0 while paused. A restore sets a new
		/// start, so time before a pause is not carried over.
		/// </summary>
		long BattleTime {
			get {
				return ContinueCameraTimerOnEnableDictum ? (OTF.JA - DictumCameraStartTime2) : 0;
			}
		}

		#region Titan

		int TitanSecondsLeft {
			get {
				// The lower of the time left under the configured limit and the time left until
				// escape, with a floor of 0. For example, limit 120 and BattleTime 30 give 90, but
				// with 40 left until escape the result is 40.
				long unused = World.PA.Battle.TitanBattleSecondsLimit - BattleTime;
				long timeBound = escapeTime - OTF.JA;
				return (int)Mathf.Max (0, Mathf.Min (unused, timeBound));
			}
		}

		#endregion

		#region PvP

		public int PvpSecondsLeft {
			// Configured limit minus BattleTime, with a floor of 0. For example, limit 90 and
			// elapsed 100 give 0.
			get { return (int)Mathf.Max(0, World.PA.Battle.PvpBattleSecondsLimit - BattleTime); }
		}

		/// <summary>
		/// Battle types without a timer get int.MaxValue, so no timeout check against this value
		/// can pass for them.
		/// </summary>
		public int RemainingPvpTime {
			get {
				switch (Type) {
					case GameLogic.Battle.BattleType.Titan:
						return TitanSecondsLeft;

					case GameLogic.Battle.BattleType.PvP:
						return PvpSecondsLeft;

					default:
						return int.MaxValue;
				}
			}
		}

		/// <summary>
		/// Always true for Titan. For PvP it turns true once half the limit or less remains, for
		/// example at 45 seconds or fewer with a limit of 90.
		/// </summary>
		public bool CloseToPvpTimeout {
			get { return Type == GameLogic.Battle.BattleType.Titan || (Type == GameLogic.Battle.BattleType.PvP && PvpSecondsLeft <= World.PA.Battle.PvpBattleSecondsLimit / 2); }
		}

		/// <summary>
		/// Returns -1 outside PvP and until the turn counter is past the tie-breaker start. For
		/// example, with a start of 10, turn 10 gives -1 and turn 11 gives 11.
		/// </summary>
		public int PvpTurnCounter {
			get {
				if (Type != GameLogic.Battle.BattleType.PvP)
					return -1;

				int turnCounter = battleController.State.QI;
				return turnCounter > World.PA.Battle.PvpTieBreakerStartTurns ? turnCounter : -1;
			}
		}

		#endregion

		public int PointsLevel {
			// Integer division, so a WI of 57 gives 5.
			get { return battleController.State.WI / 10; }
		}

		public bool IsTutorialOnboardingBattle {
			// Needs an active tutorial and PA.IA returning false for either Onboarding or
			// BattleItems.
			get { return tutorials.PFJ != null && (!game.RXF.PA.IA (GameLogic.Tutorials.TutorialType.Onboarding) || !game.RXF.PA.IA (GameLogic.Tutorials.TutorialType.BattleItems)); }
		}

		public bool IsFirstBattle {
			get { return tutorials.PFJ != null && tutorials.PFJ.Id == "battle_1"; }
		}

		public HBF Opponent {
			// A cast: if BattleData is not an RBF, this throws InvalidCastException.
			get { return ((RBF)game.RXF.ZA.BattleData).OpponentData; }
		}

		#region PvE

		/// <summary>
		/// The order matters: bind the view, clear queued routines and coroutines, then build the
		/// controller, which gets this view as its listener. The tutorial counter restarts at 0 so
		/// tutorial steps begin again from step 1.
		/// </summary>
		public void StartPveBattle(GameLogic.Map.LevelId levelId, int backgroundId)
		{
			NHF<CKF>(ref BattleView);
			ResetDictumCameraTimeValues(true);
			battleController = new EVF(game.GLF(levelId, backgroundId, this), game.RXF.ZA.BattleData);
			Analytics.XCJ(levelId.ToString(), false);
			dictumDictumTutorialBattleProgressionCounter = 0;
		}

		#endregion

		#region PvP

		public void StartPvpBattle(GameLogic.Map.LevelId levelId, int pvpBackgroundId, bool isRevengeBattle)
		{
			NHF<CKF>(ref BattleView);
			// Kept for the result screens that EndBattle and FleeBattle open.
			this.isRevengeBattle = isRevengeBattle;
			ResetDictumCameraTimeValues(true);
			battleController = new EVF(game.OLF(levelId, pvpBackgroundId, this), game.RXF.ZA.BattleData);
			// A level id that matches null under EqualsImpl is reported to analytics as "raid"
			// instead of by its id.
			Analytics.XCJ(GameLogic.Map.LevelId.EqualsImpl(levelId, null) ? "raid" : levelId.ToString(), true);
		}
		#endregion

		#region Titan

		public void StartTitanBattle(TitanBattle titan, int backgroundId)
		{
			NHF<CKF>(ref BattleView);
			ResetDictumCameraTimeValues(true);
			// Stored before the controller is built, so TitanSecondsLeft has its escape bound from
			// the start.
			escapeTime = titan.EscapeTime;
			battleController = new EVF(game.YLF(titan, backgroundId, this), game.RXF.ZA.BattleData);
			Analytics.XCJ("titan", false);
		}

		#endregion

		/// <summary>
		/// Builds a quest battle from a seed. Unlike StartPveBattle, it leaves the tutorial counter
		/// untouched.
		/// </summary>
		public void BeforeQuestBattleMethod(GameLogic.Map.LevelId levelId, int backgroundId, int questSeed)
		{
			NHF<CKF>(ref BattleView);
			ResetDictumCameraTimeValues(true);
			battleController = new EVF(game.WLF(levelId, backgroundId, questSeed, this), game.RXF.ZA.BattleData);
			Analytics.XCJ(levelId.ToString(), false);
		}

		#region Life Cycle

		/// <summary>
		/// Resets the tutorial flags, binds BattleView to this view and takes the resource snapshot
		/// that the result screens use. UpdateLogicStateDictum, which calls battleController.JA, is
		/// then handed to MXF.I.
		/// </summary>
		public override void Created()
		{
			ContinueCameraTimerOnEnableDictum = false;
			BattleView.ECF(this);
			BattleView.gameObject.SetActive(true);
			isShowingHandTutorial = false;
			isShowingBanner = false;
			dictumPlayerResourcesInfo = metaProgress();
			MXF.I(this, new Action(UpdateLogicStateDictum));
		}

		public override void BringToFront(bool show) {
			// -2 is Unity's SleepTimeout.SystemSetting, so the device's own sleep setting applies.
			// Hide sets the same value.
			Screen.sleepTimeout = -2;
			base.BringToFront(show);
			BattleView.PGI();
		}

		public override void Hide()
		{
			Screen.sleepTimeout = -2;
			BattleView.gameObject.SetActive(false);
			ResetDictumCameraTimeValues(true);
		}

		/// <summary>
		/// Returns true even when CancelBattle shows nothing because IsGameMaster holds.
		/// </summary>
		public override bool OnBackButton() {
			CancelBattle();
			return true;
		}

		/// <summary>
		/// Clears the DelegateHolder queue and stops all coroutines on this component. Only when
		/// resetTime is set does it also call BattleView.CRI. Every caller in this class passes
		/// true.
		/// </summary>
		public void ResetDictumCameraTimeValues(bool resetTime = true)
		{
			DelegateHolder.JA();
			StopAllCoroutines();

			if (resetTime)
				BattleView.CRI();
		}

		public void ShowBanner(EQF message, Sprite iconSprite)
		{
			WW.MSF(() => PressedBattleBanner(), message, TextAnchor.MiddleLeft, iconSprite, TextAnchor.MiddleCenter, true);
			isShowingBanner = true;
		}

		public void PressedBattleBanner()
		{
			// The flag makes repeated presses call AWF only once per banner shown.
			if (isShowingBanner)
				this.WW.AWF();
			isShowingBanner = false;
		}

		#endregion

		#region User Input

		public void SelectHero(int heroIndex)
		{
			if (IsGameMaster)
				return;

			// -1 is passed as the damage for a hero selection. An out-of-range heroIndex throws
			// from the list indexer.
			battleController.TA(Heroes[heroIndex], -1);
		}

		public void SelectEnemy(RVF enemyIndex, int damage)
		{
			if (IsGameMaster)
				return;

			battleController.TA(enemyIndex, damage);
		}

		public void SelectItem(BattleItemConfig item)
		{
			if (IsGameMaster)
				return;

			battleController.OA(item);
		}

		public bool GetMovedElements(out NUF from, out NUF to)
		{
			return battleController.XA(out from, out to);
		}

		/// <summary>
		/// Reports the finished move to the controller first. Then any hand tutorial is dismissed,
		/// once, and its move restriction is lifted.
		/// </summary>
		public void FinishedUpdatingUI(NUF from, NUF to)
		{
			battleController.CA(from, to);

			if (isShowingHandTutorial)
			{
				isShowingHandTutorial = false;
				this.WW.AWF();
			}
		}

		public void SelectElement(NUF element)
		{
			battleController.YA(element);
		}

		public void UseItem(string itemId, int heroIndex, bool confirmed)
		{
			battleController.HA(itemId, heroIndex, confirmed);
		}

		/// <summary>
		/// The controller's GA runs before the view's ORI.
		/// </summary>
		public void ConfirmAction()
		{
			battleController.GA();
			BattleView.ORI();
		}

		#endregion

		#region Content State Properties

		/// <summary>
		/// Picks a battleground id by battle type. PvE, Quest and PvP on a real level read the map
		/// or quest configuration. Titan and map-less PvP use fixed ids. Onboarding reads
		/// world.QA's map instead of world.PA's. Other types pass string.Empty on to VA.MA.
		/// </summary>
		public PSA CurrentBattleBackground()
		{
			string battlegroundId;
			switch (Type)
			{
				case GameLogic.Battle.BattleType.PvP:
					// PvP battles whose level id matches null under EqualsImpl use the shared PvP
					// background. Other PvP battles use their map level's background.
					if (GameLogic.Map.LevelId.EqualsImpl(battleController.State.DI, null))
					{
						battlegroundId = world.PA.Battle.PvpBackgroundId;
					}
					else
					{
						battlegroundId = world.PA.Map.IA(battleController.State.DI).BattlegroundId;
					}
					break;

				case GameLogic.Battle.BattleType.PvE:
					battlegroundId = world.PA.Map.IA(battleController.State.DI).BattlegroundId;
					break;

				case GameLogic.Battle.BattleType.Titan:
					battlegroundId = world.PA.Battle.TitanBackgroundId;
					break;

				case GameLogic.Battle.BattleType.Quest:
					battlegroundId = world.PA.Quests.KA(battleController.State.DI).Level.BattlegroundId;
					break;

				case GameLogic.Battle.BattleType.OnBoardingTutorial:
					battlegroundId = world.QA.Logic.Map.IA(battleController.State.DI).BattlegroundId;
					break;

				default:
					battlegroundId = string.Empty;

					break;
			}

			return world.VA.MA(battlegroundId);
		}

		public YVF EnemyPlayerItems(NUF element) {
			return battleController.State.VE(element);
		}

		/// <summary>
		/// Each case casts State to the type tied to that battle type and reads the result's Z. A
		/// mismatched state throws InvalidCastException. Onboarding always counts as a win.
		/// </summary>
		public bool IsWinnerPlayer()
		{
			switch (Type)
			{
				case GameLogic.Battle.BattleType.PvP:
					return ((GBF)battleController.State).PC().Z;

				case GameLogic.Battle.BattleType.PvE:
					return ((CBF)battleController.State).PC().Z;

				case GameLogic.Battle.BattleType.Titan:
					return ((LBF)battleController.State).PC().Z;

				case GameLogic.Battle.BattleType.Quest:
					return ((SBF)battleController.State).PC().Z;

				case GameLogic.Battle.BattleType.OnBoardingTutorial:
					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Captured once in Created, so later changes to these values during the battle do not show
		/// up in it.
		/// </summary>
		PAF metaProgress()
		{
			return new PAF {
				I = game.RXF.DA.XpProgress,
				Z = game.RXF.DA.IA,
				KA = game.RXF.Food,
				AA = game.RXF.Iron,
				FA = game.RXF.Recruits,
				IA = game.RXF.Trophies,
			};
		}

		#endregion

		#region Gameplay Methods

		public void EndBattle()
		{
			// This only logs. The result flow below still runs for an unfinished battle.
			if (Type != GameLogic.Battle.BattleType.OnBoardingTutorial && !IsGameMaster)
				Debug.LogError("Trying to end unfinished battle");

			switch (Type)
			{
				case GameLogic.Battle.BattleType.PvP:
					{
						MZF result = ((GBF)battleController.State).PC();
						WW.GYF(result, isRevengeBattle, dictumPlayerResourcesInfo, false);
						// When the result's MA is false, analytics gets "raid" instead of the
						// result id.
						Analytics.LCJ(result.MA ? result.I.ToString() : "raid", result.Z, true);
					}

					break;

				case GameLogic.Battle.BattleType.PvE:
					{
						BZF result = ((CBF)battleController.State).PC();
						AEI hashMap = null;
						// Only a win asks game.DLF for the extra data. On a loss the screen gets
						// null.
						if (result.Z) hashMap = game.DLF(result);
						WW.YYF(result, hashMap, dictumPlayerResourcesInfo);
						Analytics.LCJ(result.I.ToString(), result.Z, false);
					}

					break;

				case GameLogic.Battle.BattleType.Titan:
					{
						KVF result = ((LBF)battleController.State).PC();
						// The Titan result goes to game.XLF before its screen is shown.
						// SubmitPvpResult does the same for PvP.
						game.XLF(result, null);
						WW.FYF(result);
						Analytics.LCJ("titan", result.Z, false);
					}

					break;

				case GameLogic.Battle.BattleType.Quest:
					{

						AVF result = ((SBF)battleController.State).PC();
						AEI hashMap = null;
						if (result.Z) hashMap = game.DLF(result);
						WW.SYF(result, hashMap, dictumPlayerResourcesInfo);
						Analytics.LCJ(result.I.ToString(), result.Z, false);
					}

					break;

				case GameLogic.Battle.BattleType.OnBoardingTutorial:
					GVN.I(onBoardingTutorialCompletion);

					break;

				default:
					break;
			}
		}
		/// <summary>
		/// Shows a two-button dialog. Only the flee button calls FleeBattle, and keep fighting just
		/// closes it.
		/// </summary>
		public void CancelBattle()
		{
			if (IsGameMaster)
				return;

			WW.TWF("FleeBattle",
				EQF.RA("battle.fleedialog.title"),
				EQF.RA("battle.fleedialog.message"),
				DialogType.Normal,
				new EHA("battle.fleedialog.keepfighting"),
				new EHA("battle.flee", () => FleeBattle(), ZHA.ButtonStyle.Normal, false));
		}

		public void RestoreCameraTimerDictum()
		{
			// A second restore while running returns here, so the start time is not moved forward.
			if (ContinueCameraTimerOnEnableDictum)
				return;

			ContinueCameraTimerOnEnableDictum = true;
			DictumCameraStartTime2 = OTF.JA;
		}

		public void PauseCameraTimerDictum()
		{
			ContinueCameraTimerOnEnableDictum = false;
		}
		#endregion

		#region State Progression

		/// <summary>
		/// This method and the ones after it follow one pattern: BattleView builds a routine for
		/// the logic event, and DelegateHolder queues it under a name that shows in
		/// LogBattleState's dump.
		/// </summary>
		public void ShowEnemyWave(List<TVF> enemies)
		{
			DelegateHolder.KA("ShowEnemyWave", BattleView.YKF(enemies));
		}

		public void SelectNextDistributableElement(List<YVF> distributableElements, List<NUF> elements)
		{
			BattleView.SKF(distributableElements, elements);
		}

		public void SwitchElementDistributedState(NUF from, NUF to, bool isFirstSwitch)
		{
			DelegateHolder.KA("SwitchElements", BattleView.WKF(from, to, isFirstSwitch));
		}

		public void UpdateScoreState(List<JVF> matches, int playerIdx, int matchCount)
		{
			DelegateHolder.KA("MatchElements", BattleView.TKF(matches, playerIdx, matchCount));
		}

		public void TransitionTroopsState(IList<DBF> matchedTroops)
		{
			DelegateHolder.KA("SendTroops", BattleView.UKF(matchedTroops));
		}

		public void CreateElementsState(List<NUF> existingElements, List<NUF> matchedElements, List<YVF> distributableElements, List<NUF> newElements, IList<YVF> distributedLocalPlayerTroops, IList<NUF> distributedAiPlayerTroops)
		{
			DelegateHolder.KA("CreateElements", BattleView.OKF(existingElements, matchedElements, distributableElements, newElements, distributedLocalPlayerTroops, distributedAiPlayerTroops));
		}

		public void ResetElementsState(List<NUF> oldElements, List<NUF> newElements)
		{
			DelegateHolder.KA("ShuffleElements", BattleView.XKF(oldElements, newElements));
		}

		public void HandlePerformAttackState(List<TVF> enemies, List<WVF> remainingEnemyHealth)
		{
			DelegateHolder.KA("Perform Enemy Turn", BattleView.LKF(enemies, remainingEnemyHealth));
		}

		public void UseItemState(string id, int idx, IList<TBF> updatedHeroes)
		{
			DelegateHolder.KA("Use Item", BattleView.QKF(id, idx, updatedHeroes));
		}

		public void CastHeroSpecialState(UVF hero, IList<TBF> updatedHeroes)
		{
			DelegateHolder.KA("CastHeroSpecial", BattleView.DKF(hero, updatedHeroes));
		}

		public void CastEnemySpecialState(TVF e, IList<TBF> updatedHeroes)
		{
			DelegateHolder.KA("CastEnemySpecial", BattleView.NKF(e, updatedHeroes));
		}

		public void UpdateStatus(List<TBF> updatedHeroes, List<UBF> updatedEnemies)
		{
			DelegateHolder.KA("UpdateStatusEffects", BattleView.PKF(updatedHeroes, updatedEnemies));
		}

		public void ReviveHeroes(IEnumerable<TBF> herosToRevive)
		{
			DelegateHolder.KA("ReviveHeroes", BattleView.ZKF(herosToRevive));
		}

		public void StartPlayerTurnState()
		{
			DelegateHolder.KA("StartPlayerTurn", BattleView.VKF());
			// After the player-turn routine is queued, DelegateHolder.AA gets this view.
			// BattleOver does the same after queuing its routine.
			DelegateHolder.AA(this);
		}

		public void BattleOver()
		{
			DelegateHolder.KA("BattleFinished", BattleView.TQ());
			DelegateHolder.AA(this);
		}

		#endregion

		#region Timers
		public void SubmitPvpResult()
		{
			// Only PvP has a result to submit here. Other types return without effect.
			if (Type != GameLogic.Battle.BattleType.PvP)
				return;

			MZF pvpResult = ((GBF)battleController.State).PC();
			game.XLF(pvpResult, null);
		}
		#endregion

		#region Onboarding

		/// <summary>
		/// Builds an onboarding battle from local level parameters instead of a game factory. Each
		/// team member adds one hero, with special level 1, and one troop, so the two lists stay in
		/// the same order. No analytics event is sent, and the counter and the special-tutorial
		/// flag are reset.
		/// </summary>
		public void OnboardingTutorial(Action completion, GameLogic.Map.LevelId levelId)
		{
			NHF<CKF>(ref BattleView);
			ResetDictumCameraTimeValues(true);

			onBoardingTutorialCompletion = completion;

			List<HeroDefinition> instancesOb = new List<HeroDefinition>();
			List<TroopState> instancesOb2 = new List<TroopState>();
			UTA.WTA battleParameters = world.QA.LevelParameters[levelId.Index];
			foreach (UTA.TTA unit in battleParameters.TeamMembers) {
				instancesOb.Add(new HeroDefinition { Id = unit.HeroId, Level = unit.HeroLevel, AscensionLevel = unit.AscensionLevel, SpecialLevel = 1 });
				instancesOb2.Add(new TroopState { Id = unit.TroopId, Level = unit.TroopLevel });
			}

			var instance = new NamedDefinitions(instancesOb, instancesOb2);

			int seed = battleParameters.Seed;

			// The level's fixed seed goes through UUF.FA. The same parameters therefore give the
			// same battle each time.
			var battleData = new IBF(UUF.FA(seed), 0, levelId, instance, null, null);
			var armyData = new TAF(this, battleData, world.QA.Logic, this);
			battleController = new EVF(armyData, battleData);

			dictumDictumTutorialBattleProgressionCounter = 0;
			specialTutorialShown = false;
		}

		/// <summary>
		/// Blocks moves from this call until the message's close callback runs. That callback
		/// clears the block and then runs completion. With delayed set, the message is scheduled
		/// 0.3 seconds later through MXF.I; otherwise it is shown right away through GVN.I.
		/// </summary>
		public void ShowTutorialMessage(Action completion, ArrowPosition arrowPosition, bool showOverlay, bool delayed, EQF message, params RectTransform[] targets)
		{
			isWaitingForTutorialMessage = true;
			WW.KWF();
			Action showMessage = () => WW.BSF(() =>
			{
				isWaitingForTutorialMessage = false;
				GVN.I(completion);
			}, arrowPosition, message, TextAnchor.MiddleCenter, showOverlay, MessageBoxAnchors.BattleOverEnemies, targets);

			if (delayed)
				MXF.I(this, 0.3f, showMessage);
			else
				GVN.I(showMessage);
		}

		/// <summary>
		/// Stores the expected swap before the 0.3 second delayed hand overlay, so moves are
		/// restricted even before it appears.
		/// </summary>
		public void ShowHandTutorial(HandOrientation orientation, EQF message, TextAnchor messageAnchor, NUF from, NUF to, RectTransform firstTarget, RectTransform secondTarget)
		{
			isShowingHandTutorial = true;
			handTutorialFrom = from;
			handTutorialTo = to;
			WW.KWF();
			MXF.I(this, 0.3f, () => WW.VSF(orientation, message, messageAnchor, true, MessageBoxAnchors.BattleOverEnemies, firstTarget, secondTarget));
		}

		/// <summary>
		/// Blocked while a tutorial message is pending. During a hand tutorial, only the shown
		/// swap, in either direction, is allowed. For example, with from (2,1) and to (1,1),
		/// position (2,1) with direction (-1,0) reaches (1,1) and passes, and (1,1) with direction
		/// (1,0) passes too. Any other move is blocked.
		/// </summary>
		public bool IsMoveBlockedByTutorial(NUF position, NUF direction)
		{
			if (isWaitingForTutorialMessage)
				return true;

			if (!isShowingHandTutorial)
				return false;

			NUF target = new NUF(position.I + direction.I, position.Z + direction.Z);
			return (!position.Equals(handTutorialFrom) || !target.Equals(handTutorialTo)) && (!position.Equals(handTutorialTo) || !target.Equals(handTutorialFrom));
		}
		#endregion

		#region Quest Runtime Methods

		#region Tutorial

		/// <summary>
		/// Displays any pending tutorial step, including Battle-Only Tutorial Steps and Generic Tutorial Steps
		/// </summary>
		public bool ShowSpecificTutorialStep()
		{
			// With no active tutorial, the first matching condition decides the result. For
			// example, on level TC with BattleElements already recorded, ShowSimpleTutorial
			// returns false and the Titan and targeting checks are never reached.
			if (tutorials.PFJ == null)
			{
				OTA tutorialParameters = world.IF;
				if (GameLogic.Map.LevelId.EqualsImpl(battleController.State.DI, tutorialParameters.TC))
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.BattleElements);

				if (GameLogic.Map.LevelId.EqualsImpl(battleController.State.DI, tutorialParameters.UC))
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder1);

				if (GameLogic.Map.LevelId.EqualsImpl(battleController.State.DI, tutorialParameters.OC))
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder2);

				if (GameLogic.Map.LevelId.EqualsImpl(battleController.State.DI, tutorialParameters.XC))
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder3);

				if (Type == GameLogic.Battle.BattleType.Titan)
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.FirstTitanBattle);

				if (game.RXF.BA.IA(tutorialParameters.LC))
					return ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType.EnemyTargeting);

				return false;
			}

			// The counter goes up before dispatch, so each tutorial's step 1 runs on the first
			// call.
			dictumDictumTutorialBattleProgressionCounter++;
			string tutorialId = tutorials.PFJ.Id;

			switch (tutorialId)
			{
				case "battle_1":
					return Battle1Tutorial();

				case "battle_2":
					return Battle2Tutorial();

				case "battle_3":
					return Battle3Tutorial();

				case "battle_4":
					return Battle4Tutorial();

				case "battle_5":
					return Battle5Tutorial();

				case "select_item_in_battle":
					{
						// Shown only if some hero is below max health. Closing it advances the
						// tutorial and calls this method again at once, which raises the counter
						// again.
						if (IndexOfFirstUnhealedHero() < 0)
							return false;

						WW.BSF(BattleView.XGI, () => FinishItemTutorial(true), ArrowPosition.Up, EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, true, true );
					}

					return true;

				case "select_item_target_in_battle":
					{
						int unhealedHeroIndex = IndexOfFirstUnhealedHero();
						// With no hero to heal, the item tutorial is finished without asking for
						// the next step, and nothing is shown.
						if (unhealedHeroIndex < 0)
						{
							FinishItemTutorial(false);
							return false;
						}

						BattleView.NYI(unhealedHeroIndex, () => FinishItemTargetTutorial());
					}

					return true;

				case "new_hero_special":
					{
						WW.MSF(() => FinishNewSpecialTutorial(), EQF.RA(JQF.PJ(tutorialId)), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
					}

					return true;

				case "battle_1_5":
					{
						// Shown only on the first call for this tutorial.
						if (dictumDictumTutorialBattleProgressionCounter != 1)
							return false;

						WW.MSF(() => ResumeAfterMessage(), EQF.RA("tutorial.boss.features"), TextAnchor.MiddleLeft, null, TextAnchor.MiddleCenter, true);
					}

					return true;

				default:
					return false;
			}
		}

		/// <summary>
		/// Returns false, with nothing shown, once PA.IA records the type. Each case records it at
		/// a different moment through game.ELF. BattleElements is recorded when its message closes,
		/// the special reminders when they are shown, Titan after its second page, and targeting in
		/// CompleteTargetingTutorial.
		/// </summary>
		bool ShowSimpleTutorial(GameLogic.Tutorials.SimpleTutorialType tutorialType)
		{
			if (game.RXF.PA.IA(tutorialType))
				return false;

			switch (tutorialType)
			{
				case GameLogic.Tutorials.SimpleTutorialType.BattleElements:
					WW.BSF(BattleView.OGI, () => game.ELF(GameLogic.Tutorials.SimpleTutorialType.BattleElements), ArrowPosition.Down, EQF.RA(JQF.PJ("battle.show_battle_elements_info")), TextAnchor.MiddleCenter, true, true);
					return true;

				case GameLogic.Tutorials.SimpleTutorialType.FirstTitanBattle:
					// The battle timer is paused while the Titan pages are read, so they do not
					// use up the time limit.
					PauseCameraTimerDictum();
					WW.MSF(() => ShowTitanTutorialSecondPage(tutorialType), EQF.RA(JQF.PJ("battle.titan_1")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
					return true;

				case GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder1:
				case GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder2:
				case GameLogic.Tutorials.SimpleTutorialType.BattleSpecialReminder3:
					// Shown for the first hero with YF set. If no hero has it, nothing is recorded
					// and a later call can still show the reminder.
					foreach (var hero in this.Heroes)
					{
						if (!hero.YF)
							continue;

						game.ELF(tutorialType);
						WW.MSF(() => ResumeAfterMessage(), EQF.RA(JQF.PJ("battle.special")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
						return true;
					}

					return false;

				case GameLogic.Tutorials.SimpleTutorialType.EnemyTargeting:
					// Needs a ready hero whose special does single-target damage, and at least two
					// selectable enemies.
					var kc = Heroes.Where(o => o.YF && o.Special.CA == HealthEffectType.Damage && o.Special.XA == TargetType.Single).ToList();
					List<ZKF> selectableEnemies = BattleView.BGI();
					if (!kc.Any() || selectableEnemies.Count < 2)
						return false;

					// Sorts by current health, highest first. With healths 30, 80 and 50, the
					// arrow goes to the enemy at 80.
					selectableEnemies.Sort((b, c) => c.EnemyInstance.CurrentHealth.CompareTo(b.EnemyInstance.CurrentHealth));
					var specialHero = kc[0];

					WW.MSF(() => ShowTargetingArrow(selectableEnemies, specialHero), EQF.RA(JQF.PJ("battle.targeting_1")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
					return true;

				default:
					return false;
			}
		}

		void ShowTitanTutorialSecondPage(GameLogic.Tutorials.SimpleTutorialType tutorialType)
		{
			WW.MSF(() => CompleteTitanTutorial(tutorialType), EQF.RA(JQF.PJ("battle.titan_2")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		/// <summary>
		/// Records the tutorial, closes the message and restarts the battle timer from zero
		/// elapsed.
		/// </summary>
		void CompleteTitanTutorial(GameLogic.Tutorials.SimpleTutorialType tutorialType)
		{
			game.ELF(tutorialType);
			WW.AWF();
			RestoreCameraTimerDictum();
		}

		void ShowTargetingArrow(List<ZKF> selectableEnemies, UVF hero)
		{
			// The message points at the highest-health enemy. Its action shows the special prompt
			// for that hero, and the prompt's completion ends the tutorial.
			WW.BSF(() => BattleView.DYI(hero.Index, () => CompleteTargetingTutorial()), ArrowPosition.Down, EQF.RA(JQF.PJ("battle.targeting_2")), TextAnchor.MiddleCenter, true, MessageBoxAnchors.BattleOverGrid, new RectTransform[] { selectableEnemies[0].RectTransform });
		}

		void CompleteTargetingTutorial()
		{
			game.ELF(GameLogic.Tutorials.SimpleTutorialType.EnemyTargeting);
			WW.AWF();
			// Starts the view's SWI coroutine, as ResumeAfterMessage also does.
			StartCoroutine(BattleView.SWI());
		}

		/// <summary>
		/// First battle in the main questline in which the player selects the Dragon as the main target and damages it, presenting an elementary example of how the game works.
		/// </summary>
		bool Battle1Tutorial()
		{
			// Counter values 1 to 3 each show one step, and later calls return false. The numbers
			// are board cells for the hand overlay.
			switch (dictumDictumTutorialBattleProgressionCounter)
			{
				case 1:
					BattleView.AHI(new NUF(2, 1), new NUF(1, 1), HandOrientation.Left, null);
					break;

				// LET'S ATTACK
				case 2:
					BattleView.AHI(new NUF(3, 4), new NUF(3, 3), HandOrientation.Left, null);
					break;

				case 3:
					BattleView.DYI(1, () => WW.AWF());
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Second battle in the main questline in which the player discovers the importance of elements distribution in the scenario of a battle.
		/// </summary>
		bool Battle2Tutorial()
		{
			switch (dictumDictumTutorialBattleProgressionCounter)
			{
				case 1:
					// MULTIPLE MATCH3!!!
					BattleView.AHI(new NUF(6, 2), new NUF(6, 3), HandOrientation.Right, null);
					break;

				case 2:
					BattleView.AHI(new NUF(2, 2), new NUF(1, 2), HandOrientation.Left, null);
					break;

				case 3:
					// 4 MATCH ELEMENTS
					BattleView.AHI(new NUF(5, 0), new NUF(5, 1), HandOrientation.Left, null);
					break;

				case 4:
					// 5 MATCH ELEMENTS
					BattleView.AHI(new NUF(3, 3), new NUF(3, 2), HandOrientation.Left, null);
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Third battle introduces the concept of match elements 4 products
		/// </summary>
		bool Battle3Tutorial()
		{
			// Each step first goes through ContinueAfterDelay, so it appears 0.3 seconds after
			// this call.
			switch (dictumDictumTutorialBattleProgressionCounter)
			{
				case 1:
					ContinueAfterDelay(() => Battle3Match4Intro());
					break;

				case 2:
					ContinueAfterDelay(() => Battle3Match4Arrow());
					break;

				case 3:
					ContinueAfterDelay(() => Battle3Match4Hint());
					break;

				case 4:
					ContinueAfterDelay(() => Battle3Match5Intro());
					break;

				case 5:
					ContinueAfterDelay(() => Battle3Match5Arrow());
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Fourth tutorial shows how enemies can harm the local player explaining the enemies turn panel.
		/// </summary>
		bool Battle4Tutorial()
		{
			switch (dictumDictumTutorialBattleProgressionCounter)
			{
				case 1:
					ContinueAfterDelay(() => Battle4EnemyTurns());
					break;

				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// Calls WW.KWF first, then schedules the action 0.3 seconds later through MXF.I.
		/// </summary>
		void ContinueAfterDelay(Action a)
		{
			WW.KWF();
			MXF.I(this, 0.3f, a);
		}

		/// <summary>
		/// Fifth tutorial covers the usage of elements and, once a hero can cast it, the special attack.
		/// </summary>
		bool Battle5Tutorial()
		{
			switch (dictumDictumTutorialBattleProgressionCounter)
			{
				case 1:
					ContinueAfterDelay(() => Battle5ElementsIntro());
					break;

				case 2:
					ContinueAfterDelay(() => Battle5ElementsMove());
					break;

				case 3:
					ContinueAfterDelay(() => Battle5ElementsBar());
					break;

				default:
					// After the three fixed steps, the special tutorial is shown once, the first
					// time any hero has YF set. Only OnboardingTutorial clears
					// specialTutorialShown.
					if (specialTutorialShown)
						return false;

					foreach (var u in Heroes)
					{
						if (u.YF)
						{
							ContinueAfterDelay(() => ShowSpecialTutorial());
							specialTutorialShown = true;
							return true;
						}
					}

					return false;
			}

			return true;
		}

		void FinishItemTutorial(bool showNextStep)
		{
			WW.KWF();
			// Finishes the current tutorial step through EIJ. Only the item-selection path asks
			// for the next step right away.
			tutorials.EIJ(false);
			if (showNextStep)
				ShowSpecificTutorialStep();
		}

		void FinishItemTargetTutorial()
		{
			FinishItemTutorial(false);
			WW.AWF();
		}

		void FinishNewSpecialTutorial()
		{
			tutorials.EIJ(false);
			WW.AWF();
			StartCoroutine(BattleView.SWI());
		}

		/// <summary>
		/// Returns -1 when there are no heroes or every hero is at max health.
		/// </summary>
		int IndexOfFirstUnhealedHero()
		{
			for (int i = 0; i < Heroes.Count; i++)
			{
				UVF u = Heroes[i];
				if (u.CurrentHealth < u.MaxHealth)
					return i;
			}

			return -1;
		}

		/// <summary>
		/// Logs the battle state when the screen is held with three fingers
		/// </summary>
		[UsedImplicitlyAttribute]
		void Update()
		{
			CheckStateDumpGesture();
		}

		void CheckStateDumpGesture()
		{
			// Runs only when WW.PHF is set, Status equals LTA.KA and the battle timer is running.
			if (!WW.PHF || Status != LTA.KA)
				return;

			bool isPointerPressed = Input.touchCount == 3;
			long time = System.DateTime.Now.Ticks;
			if (isPointerPressed && ContinueCameraTimerOnEnableDictum)
			{
				// 50,000,000 DateTime ticks of 100 ns each is 5 seconds. The stamp is reset on
				// every frame without three touches, so the dump needs a continuous 5 second hold
				// and then repeats every 5 seconds while held.
				if (time - lastStateDumpTicks > 50000000)
				{
					LogBattleState();
					MasterAudio.PlaySoundAndForget("tap", 1, null, 0, null);
					lastStateDumpTicks = time;
				}
			}
			else
			{
				lastStateDumpTicks = time;
			}
		}

		/// <summary>
		/// The UI-side dump goes out in one call and the logic state in a second.
		/// </summary>
		public void LogBattleState()
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.AppendLine("UI Battle State");
			stringBuilder.AppendLine(BattleView.UWI());
			stringBuilder.AppendLine(DelegateHolder.EA());
			JLA.TDF(stringBuilder.ToString());
			JLA.TDF("Logic Battle State\n" + battleController.State.JJ(null, true));
		}

		#endregion

		#region Dictum Methods

		void UpdateLogicStateDictum()
		{
			battleController.JA ();
		}

		void FleeBattle()
		{
			// With the battle already decided, WW.YWF is called with null instead of recording a
			// flee.
			if (IsGameMaster) {
				WW.YWF (null);
				return;
			}

			// game.QLF supplies the state passed to the flee result screens. PvP casts it to MZF
			// and sets the fled flag for the result screen.
			VZF state = game.QLF ();
			switch (Type) {
				case GameLogic.Battle.BattleType.PvP:
					WW.GYF ((MZF)state, isRevengeBattle, dictumPlayerResourcesInfo, true);
					break;

				case GameLogic.Battle.BattleType.Quest:
					WW.XSF ();
					break;

				default:
					// PVE, TITAN AND ONBOARDING TUTORIAL
					WW.DYF (state, true, null);
					break;
			}
		}
		#endregion
		#endregion

		#region Tutorial MiniGame Methods

		/// <summary>
		/// Closes the current message and then starts the view's SWI coroutine.
		/// </summary>
		void ResumeAfterMessage()
		{
			WW.AWF();
			StartCoroutine(BattleView.SWI());
		}

		void Battle3Match4Intro()
		{
			BattleView.AHI(new NUF(2, 1), new NUF(2, 2), HandOrientation.Left, EQF.RA(JQF.PJ("battle.match4_1")));
		}

		void Battle3Match4Arrow()
		{
			BattleView.QYI(new NUF(2, 2), ArrowPosition.Up, () => WW.AWF(), EQF.RA(JQF.PJ("battle.match4_2")));
		}

		/// <summary>
		/// Closing this message shows the hand prompt for the cells (4,3) and (5,3).
		/// </summary>
		void Battle3Match4Hint()
		{
			WW.MSF(() => Battle3Match4Swap(), EQF.RA(JQF.PJ("battle.match4_3")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		void Battle3Match5Intro()
		{
			BattleView.AHI(new NUF(2, 2), new NUF(3, 2), HandOrientation.Left, EQF.RA(JQF.PJ("battle.match5_1")));
		}

		void Battle3Match5Arrow()
		{
			BattleView.QYI(new NUF(3, 4), ArrowPosition.Down, () => WW.AWF(), EQF.RA(JQF.PJ("battle.match5_2")));
		}

		void Battle3Match4Swap()
		{
			BattleView.AHI(new NUF(4, 3), new NUF(5, 3), HandOrientation.Left, null);
		}

		void Battle4EnemyTurns()
		{
			// Two messages in a row. Closing the second one resumes the battle.
			WW.MSF(() => Battle4KillDragon(), EQF.RA(JQF.PJ("battle.enemy_turns")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		void Battle4KillDragon()
		{
			WW.MSF(() => ResumeAfterMessage(), EQF.RA("tutorial.battle.killdragon"), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		void Battle5ElementsIntro()
		{
			// Closing the intro message shows the hand prompt with the next element text.
			WW.MSF(() => Battle5ElementsSwap(), EQF.RA(JQF.PJ("battle.elements_1")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		void Battle5ElementsSwap()
		{
			BattleView.AHI(new NUF(6, 1), new NUF(5, 1), HandOrientation.Right, EQF.RA(JQF.PJ("battle.elements_2")));
		}

		void Battle5ElementsMove()
		{
			BattleView.AHI(new NUF(2, 2), new NUF(1, 2), HandOrientation.Left, EQF.RA(JQF.PJ("battle.elements_3")));
		}

		void Battle5ElementsBar()
		{
			EQF message = EQF.RA(JQF.PJ("battle.elements_4"));
			// Highlights BattleView.OGI without an arrow. Closing it leads to the closing message
			// and then ResumeAfterMessage.
			WW.BSF(BattleView.OGI, () => Battle5End(), ArrowPosition.None, message, TextAnchor.MiddleCenter, false, true);
		}

		void Battle5End()
		{
			WW.MSF(() => ResumeAfterMessage(), EQF.RA(JQF.PJ("battle.end")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}

		void ShowSpecialTutorial()
		{
			WW.MSF(() => ResumeAfterMessage(), EQF.RA(JQF.PJ("battle.special")), TextAnchor.MiddleCenter, null, TextAnchor.MiddleCenter, true);
		}
		#endregion

		#region Logic Listener

		/// <summary>
		/// These explicit interface members forward each logic callback to the public method of the
		/// same purpose. WAF's member opens the special tutorial.
		/// </summary>
		void OVF.YKF(List<TVF> p0) { ShowEnemyWave(p0); }
		void OVF.SKF(List<YVF> p0, List<NUF> p1) { SelectNextDistributableElement(p0, p1); }
		void OVF.WKF(NUF p0, NUF p1, bool p2) { SwitchElementDistributedState(p0, p1, p2); }
		void OVF.TKF(List<JVF> p0, int p1, int p2) { UpdateScoreState(p0, p1, p2); }
		void OVF.UKF(IList<DBF> p0) { TransitionTroopsState(p0); }
		void OVF.OKF(List<NUF> p0, List<NUF> p1, List<YVF> p2, List<NUF> p3, IList<YVF> p4, IList<NUF> p5) { CreateElementsState(p0, p1, p2, p3, p4, p5); }
		void OVF.XKF(List<NUF> p0, List<NUF> p1) { ResetElementsState(p0, p1); }
		void OVF.LKF(List<TVF> p0, List<WVF> p1) { HandlePerformAttackState(p0, p1); }
		void OVF.QKF(string p0, int p1, IList<TBF> p2) { UseItemState(p0, p1, p2); }
		void OVF.DKF(UVF p0, IList<TBF> p1) { CastHeroSpecialState(p0, p1); }
		void OVF.NKF(TVF p0, IList<TBF> p1) { CastEnemySpecialState(p0, p1); }
		void OVF.ZKF(IEnumerable<TBF> p0) { ReviveHeroes(p0); }
		void OVF.PKF(List<TBF> p0, List<UBF> p1) { UpdateStatus(p0, p1); }
		void OVF.VKF() { StartPlayerTurnState(); }
		void OVF.TQ() { BattleOver(); }
		void WAF.BKF() { ShowSpecialTutorial(); }

		#endregion
	}
}
