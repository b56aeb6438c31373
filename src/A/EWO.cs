/*
 * Runs the gameplay screen for a single race. When shown, it freezes time, spawns the arena
 * prefabs, configures the ZFO game logic and plays a countdown before calling UY. In tournament
 * sessions, Update tracks the tournament end time: it shows a countdown once fewer than 300
 * seconds remain and quits the race when the time reaches zero with get_OD() false. There are
 * three end paths. WD is for regular races, KD submits to the global tournament (TO/QO) and JD
 * submits to the friendly tournament (XO/UO). Rematch cost and closed-state queries are likewise
 * routed by session type. Subscribers to the VZ event learn when a global submission starts and
 * stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace A {
  public sealed class EWO : GWO {
    public static string EY;
    public FIO ZO;
    private HWO manager;
    private NMO gameState;
    private ZFO gameLogic;
    private SMO stats;
    private UMO raceCounter;
    private TJO config;
    private bool countdownShown;
    /// <summary>
    /// Starts at -1 so the first countdown update always pushes a value to the view.
    /// </summary>
    private int lastSecondsLeft;
    /// <summary>
    /// Null outside tournament sessions, which turns off the end-time countdown in Update.
    /// </summary>
    private long? tournamentEndTime;
    /// <summary>
    /// Pause flag that Countdown reads to hold its steps while the race is paused.
    /// </summary>
    public bool NZ;
    private YUO arenaSetup;
    public delegate void MWO(bool active);

    private MWO submittingChanged;
    private bool isTestRun;

    /// <summary>
    /// Handlers are combined into a multicast delegate, so adding the same handler twice means it
    /// is called twice.
    /// </summary>
    public void add_VZ(MWO handler) {
      this.submittingChanged = (MWO) Delegate.Combine((Delegate) this.submittingChanged, (Delegate) handler);
    }

    public void remove_VZ(MWO handler) {
      this.submittingChanged = (MWO) Delegate.Remove((Delegate) this.submittingChanged, (Delegate) handler);
    }

    /// <summary>
    /// Read only by SpawnArena, so VD must be called before the screen is shown for it to take
    /// effect.
    /// </summary>
    public bool IsTestRun {
      get {
        return this.isTestRun;
      }
      private set {
        this.isTestRun = value;
      }
    }

    public float get_QV() {
      return this.gameLogic.get_SY();
    }

    public int get_MV() {
      return this.gameLogic.OZ();
    }

    public int get_BV() {
      return this.gameLogic.get_WY();
    }

    public Vector3? get_EV() {
      return this.gameLogic.get_RY();
    }

    public Vector3 get_CD() {
      return this.gameLogic.HO;
    }

    public bool get_OD() {
      return this.gameLogic.get_LY();
    }

    public Camera get_YD() {
      return this.gameLogic.get_DY();
    }

    public override bool IP {
      get {
        return true;
      }
    }

    public SessionType get_ZD() {
      return this.gameLogic.get_KY();
    }

    public override string UP {
      get {
        return "Gameplay";
      }
    }

    public override GameObject TP {
      get {
        return this.ZO.gameObject;
      }
    }

    public override bool QP {
      get {
        return false;
      }
    }

    public override bool BP {
      get {
        return true;
      }
    }

    public override bool ON {
      get {
        return true;
      }
    }

    public override LWO YN {
      get {
        return LWO.Z;
      }
    }

    /// <summary>
    /// Only SessionType.I and SessionType.CO have a rematch cost; any other session type throws. TD
    /// relies on this value to charge for a rematch.
    /// </summary>
    public int get_PD() {
      EJO activity = this.gameState.get_OZ();
      switch (activity.get_SO()) {
        case SessionType.I:
          return this.manager.UO.get_AA();
        case SessionType.CO:
          return this.manager.QO.get_AA();
        default:
          throw new Exception("RestartCost asked for unexpected sessionType: " + activity.get_SO());
      }
    }

    public bool get_ND() {
      return this.get_PD() <= this.gameState.get_JY();
    }

    public bool get_AD() {
      EJO activity = this.gameState.get_OZ();
      switch (activity.get_SO()) {
        case SessionType.I:
          return this.manager.XO.get_UA();
        case SessionType.CO:
          return this.manager.TO.get_UA();
        default:
          throw new Exception("CurrentTournamentClosed cost asked for unexpected sessionType: " + activity.get_SO());
      }
    }

    public void VD(bool testRun) {
      this.IsTestRun = testRun;
    }

    public override void ZN() {
      // Time stays frozen here. Only SD sets timeScale back to 1, and only when gameLogic reports
      // Running.
      Time.timeScale = 0.0f;
      EJO activity = this.gameState.get_OZ();
      string arenaName = activity.get_RO();
      PHO.ZO("Arena", arenaName);
      TXO.JY("Started a race on " + arenaName + " with " + activity.CO.CO + "/" + activity.OO.CO);
      this.ReportTierReached(activity.YO.YO);
      // Must be assigned before SpawnArena, which passes it to gameLogic.FY.
      this.arenaSetup = activity.YO.AY;
      this.SpawnArena();
      this.countdownShown = false;
      this.lastSecondsLeft = -1;
      switch (activity.get_SO()) {
        case SessionType.I:
          KXO friendlyTournament = this.manager.XO.FA();
          this.tournamentEndTime = new long?(friendlyTournament.NO);
          break;
        case SessionType.CO:
          KXO globalTournament = this.manager.TO.FA();
          this.tournamentEndTime = new long?(globalTournament.NO);
          break;
        default:
          this.tournamentEndTime = new long?();
          break;
      }
    }

    /// <summary>
    /// Sends one ReachedTier event for each tier that has not been recorded yet. For example, if
    /// the stored value is 1 and tier is 4, events go out for 2, 3 and 4, and 4 is stored. With the
    /// default of -1, a first race at tier 0 reports tier 0.
    /// </summary>
    private void ReportTierReached(int tier) {
      int highestTier = PlayerPrefs.GetInt("HighestTierPlayed", -1);
      if (tier <= highestTier)
        return;
      for (int reached = highestTier + 1; reached <= tier; ++reached)
        ZBO.JO(EventCategory.Progress, "ReachedTier", reached.ToString((IFormatProvider) CultureInfo.InvariantCulture), new long?());
      PlayerPrefs.SetInt("HighestTierPlayed", tier);
    }

    public override void AN() {
      PHO.ZO("Arena", string.Empty);
      ((Behaviour) this.manager.CO).enabled = true;
      this.StopAllCoroutines();
      this.ZO.gameObject.SetActive(false);
      EWO.LD();
    }

    [UsedImplicitly]
    private void Start() {
      this.manager = JZY.CO<HWO>();
      this.gameState = JZY.CO<NMO>();
      this.stats = JZY.CO<SMO>();
      this.raceCounter = JZY.CO<UMO>();
      this.config = JZY.CO<TJO>();
      this.gameState.add_IO(new Action<bool>(this.HandleStateChanged));
      this.manager.PO.add_AP(new Action(this.HandleInterruption));
    }

    [UsedImplicitly]
    private void Update() {
      if (this.Status != SWO.CO || !this.tournamentEndTime.HasValue)
        return;
      // Casts the remaining time to int and clamps it at 0. If the end is 125 units past NA(), the
      // countdown is shown and 125 is pushed once, with no repeat until the value changes.
      int secondsLeft = Mathf.Max(0, (int) (this.tournamentEndTime.Value - this.gameState.NA()));
      if (secondsLeft >= 300)
        return;
      if (!this.countdownShown) {
        this.ZO.IY();
        this.countdownShown = true;
      }
      if (secondsLeft != this.lastSecondsLeft) {
        this.ZO.CZ(secondsLeft);
        this.lastSecondsLeft = secondsLeft;
      }
      if (secondsLeft != 0 || this.get_OD())
        return;
      this.UD();
    }

    public void GD() {
      if (this.Status != SWO.CO)
        return;
      this.SD(true);
    }

    public void SD(bool paused) {
      this.NZ = paused;
      this.ZO.GO.SetActive(paused);
      // When unpausing, time resumes only if the logic reports Running, so a pause during the
      // start countdown cannot start the race early. gameLogic must already exist.
      Time.timeScale = paused ? 0.0f : (this.gameLogic.Running ? 1f : 0.0f);
    }

    public static void LD() {
      SceneManager.LoadScene("Boot");
    }

    private void SpawnArena() {
      // The NO prefab must carry a ZFO component; if it does not, the spawn throws and the screen
      // is left without game logic.
      UnityEngine.Object.Instantiate<Transform>(this.manager.GO.ZO.PO);
      this.gameLogic = UnityEngine.Object.Instantiate<Transform>(this.manager.GO.ZO.NO).GetComponent<ZFO>();
      if ((UnityEngine.Object) this.gameLogic == (UnityEngine.Object) null)
        throw new Exception("Arena " + this.gameState.get_OZ().ZO + " doesn't have a GameLogic object");
      this.gameLogic.FY(this.arenaSetup);
      this.ZO.FY(this, this.gameLogic.get_HY());
      this.ZO.gameObject.SetActive(true);
      this.ZO.DO.interactable = true;
      ((Behaviour) this.manager.CO).enabled = false;
      // Test runs skip stats and analytics. The tier label is one-based, so YO 0 is reported as
      // "Tier 1".
      if (!this.IsTestRun) {
        EJO activity = this.gameState.get_OZ();
        this.stats.ZY(activity.YO.ZY);
        ZBO.JO(EventCategory.Gameplay, "Start", activity.get_RO(), new long?());
        ERO.PO("Tier " + (activity.YO.YO + 1), (Dictionary<string, object>) null);
      }
      this.StartCoroutine(this.Countdown());
    }

    private IEnumerator Countdown() {
      // Shows 3, 2 and 1, waiting on WZY.CO with 0.5 after each number. While NZ is set it waits
      // frame by frame, so pausing freezes the countdown.
      for (int secondsLeft = 3; secondsLeft >= 1; --secondsLeft) {
        this.ZO.UY(secondsLeft);
        yield return WZY.CO(this, 0.5f);
        while (this.NZ)
          yield return null;
      }
      this.ZO.TY();
      this.gameLogic.UY();
    }

    public void WD(float raceTime, VFO recording, bool cashCollected, bool extraA, bool extraB) {
      // Each end path ignores calls unless the screen status is SWO.CO and IJO.Z accepts the
      // current activity.
      if (this.Status != SWO.CO || !IJO.Z(this.gameState.get_OZ())) {
        Debug.LogWarning((object) "EndRace triggered with a suspicious activity state. Ignoríng.");
      } else {
        EJO activity = this.gameState.get_OZ();
        // Read before PN is called with this race's results, so it reflects the state from before
        // this race.
        bool firstTry = (double) this.gameState.FP(activity.ZO) <= 0.0;
        JQO result = this.gameState.PN(raceTime, recording, cashCollected, extraA, extraB);
        this.manager.MY(activity, result, raceTime);
        this.raceCounter.I(1);
        ZBO.JO(EventCategory.Gameplay, "End", activity.get_RO(), new long?((long) result.Z));
        if (firstTry)
          ZBO.JO(EventCategory.Gameplay, "FirstTry", activity.get_RO(), new long?((long) result.Z));
        // The cash event is sent only when cash was collected; it reports activity.DO.
        if (!cashCollected)
          return;
        ZBO.JO(EventCategory.Gameplay, ZPY.CO("_CashCollectible"), activity.get_RO(), new long?((long) activity.DO));
      }
    }

    public void KD(float raceTime, VFO recording, bool skipRecording) {
      if (this.Status != SWO.CO || !IJO.Z(this.gameState.get_OZ())) {
        Debug.LogWarning((object) "EndRace triggered with a suspicious activity state. Ignoríng.");
      } else {
        EJO activity = this.gameState.get_OZ();
        string firstLevel = activity.CO.CO;
        string secondLevel = activity.OO.CO;
        // The recording is replaced by null when skipRecording is set.
        VXO result = new VXO(this.gameState.get_HY(), raceTime, firstLevel, secondLevel, this.gameState.HP(firstLevel).Z, this.gameState.get_XY(), skipRecording ? (VFO) null : recording);
        // Subscribers are told that a submission has started. The callback below reports false
        // once EP delivers the updated tournaments, which are passed to TO.LV before QO redraws.
        if (this.submittingChanged != null)
          this.submittingChanged(true);
        this.gameState.EP(result, (Action<List<KXO>>) (tournaments => {
          this.manager.TO.LV(tournaments);
          if (this.submittingChanged != null)
            this.submittingChanged(false);
          this.manager.QO.LA();
        }), false);
        // Runs right away, without waiting for the submission callback.
        this.manager.WY(false);
      }
    }

    public void JD(float raceTime, VFO recording, bool skipRecording) {
      if (this.Status != SWO.CO || !IJO.Z(this.gameState.get_OZ())) {
        Debug.LogWarning((object) "EndRace triggered with a suspicious activity state. Ignoríng.");
      } else {
        EJO activity = this.gameState.get_OZ();
        string firstLevel = activity.CO.CO;
        string secondLevel = activity.OO.CO;
        VXO result = new VXO(this.gameState.get_HY(), raceTime, firstLevel, secondLevel, this.gameState.HP(firstLevel).Z, this.gameState.get_XY(), skipRecording ? (VFO) null : recording);
        // The friendly path raises no submitting event, and it passes true as the last argument to
        // EP.
        this.manager.UO.RA();
        this.gameState.EP(result, (Action<List<KXO>>) (tournaments => {
          this.manager.XO.LV(tournaments);
          this.manager.UO.LA();
        }), true);
        this.manager.RY();
      }
    }

    public int XD() {
      this.ZO.DO.interactable = false;
      string key = (string) null;
      int rank = this.ComputeRank();
      // Only ranks 1 to 3 get an overlay; a worse rank shows nothing.
      switch (rank) {
        case 1:
          key = "gameplay.overlay.perfect";
          break;
        case 2:
          key = "gameplay.overlay.great";
          break;
        case 3:
          key = "gameplay.overlay.good";
          break;
      }
      if (key != null)
        this.ZO.QY(new TUO(key));
      return rank;
    }

    /// <summary>
    /// Rank is 1 plus the number of stored results whose OO is strictly below get_QV(). For
    /// example, with QV 42 and results 40.5, 41 and 45, the rank is 3. Equal values do not push the
    /// rank down.
    /// </summary>
    private int ComputeRank() {
      List<VXO> results = this.gameState.get_OZ().PO;
      int rank = 1;
      foreach (VXO result in results) {
        if ((double) result.OO < (double) this.get_QV())
          ++rank;
      }
      return rank;
    }

    public void UD() {
      EJO activity = this.gameState.get_OZ();
      this.StopAllCoroutines();
      this.SD(false);
      // Any other session type only stops coroutines and unpauses.
      switch (activity.get_SO()) {
        case SessionType.Z:
          this.gameState.ZN();
          this.manager.JY();
          ZBO.JO(EventCategory.Gameplay, "QuitRace", activity.get_RO(), new long?());
          break;
        case SessionType.I:
          this.gameState.ZN();
          this.manager.RY();
          ZBO.JO(EventCategory.FriendlyTournaments, "QuitRace", (string) null, new long?());
          break;
        case SessionType.CO:
          this.gameState.ZN();
          this.manager.WY(true);
          ZBO.JO(EventCategory.GlobalTournaments, "QuitRace", (string) null, new long?());
          break;
      }
    }

    public void TD() {
      bool isFriendly = this.gameState.get_OZ().get_SO() == SessionType.I;
      // Charges get_PD(), which throws outside friendly and global sessions. Coroutines are
      // stopped before gameLogic.QY resets the race, so the old countdown cannot overlap the new
      // one.
      this.gameState.BP(this.get_PD(), isFriendly);
      this.ZO.EY();
      this.StopAllCoroutines();
      this.SD(false);
      this.gameLogic.QY();
      this.StartCoroutine(this.Countdown());
      ZBO.JO(isFriendly ? EventCategory.FriendlyTournaments : EventCategory.GlobalTournaments, "RaceRematch", "PauseMenu", new long?());
      string screen = isFriendly ? "Friendly Tournament" : "Global Tournament";
      Dictionary<string, object> parameters = new Dictionary<string, object>();
      parameters.Add("Restart", (object) true);
      parameters.Add("Arena", (object) this.gameState.get_OZ().ZO);
      ERO.PO(screen, parameters);
    }

    public void QD(int amount) {
      this.ZO.QY(new TUO("gameplay.overlay.cash", amount));
    }

    /// <summary>
    /// These handlers report false so that subscribers do not keep showing a submission as running
    /// after a state change or an interruption.
    /// </summary>
    private void HandleStateChanged(bool active) {
      if (!active || this.submittingChanged == null)
        return;
      this.submittingChanged(false);
    }

    private void HandleInterruption() {
      if (this.submittingChanged == null)
        return;
      this.submittingChanged(false);
    }
  }
}
