/*
 * Runs the global tournament room screen: it binds the view ZO when shown, hides it and stops
 * coroutines when hidden, and redraws it whenever the tournament data changes. Starting a race
 * either sends the player to the shop, when get_AA exceeds gameState.get_JY(), or runs the SA
 * coroutine. SA loads the arena scene and waits for both that load and the game state's ready
 * callback. Two flags, one fed by TO and one by GO, drive one busy indicator. The starting flag
 * blocks DA and sets EP false from the moment a race launch begins until ZN runs again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A {
  public sealed class CKO : GWO {
    public EIO ZO;
    private HWO manager;
    private NMO gameState;
    private MKO roomService;
    private TJO config;
    private SMO stats;
    private AsyncOperation sceneLoad;
    private FacebookLoginHelper facebookLogin;
    private ABO notifications;
    /// <summary>
    /// Set when SA begins launching a race and cleared only in ZN, so the room stays locked until
    /// it is shown again.
    /// </summary>
    private bool starting;
    private bool submitting;
    private bool refreshing;

    public override string UP {
      get {
        return "GlobalTournamentRoom";
      }
    }

    public override bool QP {
      get {
        return true;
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

    public override GameObject TP {
      get {
        return this.ZO.gameObject;
      }
    }

    public override LWO YN {
      get {
        return LWO.I;
      }
    }

    public override bool EP {
      get {
        return !this.starting;
      }
    }

    /// <summary>
    /// Returns 0 only when tournament.get_OY() is false and gameState.get_QY() differs from
    /// tournament.Z; in every other case it returns config.CO.QO.YO. GA and SA both use this value,
    /// and SA treats a nonzero value as a rematch.
    /// </summary>
    public int get_AA() {
      KXO tournament = this.manager.TO.FA();
      return !tournament.get_OY() && this.gameState.get_QY() != tournament.Z ? 0 : this.config.CO.QO.YO;
    }

    public override void ZN() {
      this.ZO.AY(this, this.roomService, this.manager, this.config, this.gameState, this.facebookLogin);
      this.ZO.gameObject.SetActive(true);
      this.starting = false;
    }

    public override void AN() {
      this.ZO.gameObject.SetActive(false);
      this.StopAllCoroutines();
      this.ZO.SO.SetActive(false);
    }

    [UsedImplicitly]
    private void Update() {
      // Polls TO on every frame, but only while the screen status is SWO.CO.
      if (this.Status != SWO.CO)
        return;
      this.manager.TO.WG(new Action(this.OnTournamentUpdated));
    }

    private void OnTournamentUpdated() {
      this.LA();
    }

    [UsedImplicitly]
    private void Start() {
      this.manager = JZY.CO<HWO>();
      this.gameState = JZY.CO<NMO>();
      this.config = JZY.CO<TJO>();
      this.roomService = JZY.CO<MKO>();
      this.stats = JZY.CO<SMO>();
      this.facebookLogin = JZY.CO<FacebookLoginHelper>();
      this.notifications = JZY.CO<ABO>();
      // These subscriptions are made once in Start and are never removed here.
      this.notifications.add_ZO(new Action<Support.SGNotificationType>(this.OnNotification));
      JZY.CO<NWO>().add_KO(new Action<NWO.PauseLength>(this.OnResumed));
      this.manager.TO.add_JZ(new Action<bool>(this.OnRefreshingChanged));
      this.manager.GO.add_VZ(new EWO.MWO(this.OnSubmittingChanged));
    }

    /// <summary>
    /// The indicator stays on while either operation is running. For example, if a refresh ends
    /// while a submission is still pending, it remains visible.
    /// </summary>
    private void UpdateBusyIndicator() {
      this.ZO.LO.SetActive(this.refreshing || this.submitting);
    }

    /// <summary>
    /// The third argument is passed as true. A failed refresh leaves the view unchanged, as
    /// OnRefreshed shows.
    /// </summary>
    public void ZG() {
      this.manager.TO.ZV(new Action<bool>(this.OnRefreshed), (string) null, true);
    }

    public void DA() {
      // Ignored while a race launch is in progress.
      if (this.starting)
        return;
      this.manager.HY();
    }

    public void GA() {
      if (this.get_AA() > this.gameState.get_JY()) {
        this.manager.EZ(WKO.ShopSection.I);
      } else {
        this.StartCoroutine(this.SA());
      }
    }

    /// <summary>
    /// Does nothing unless tournament.get_EO() is true. The scene load starts first so that loading
    /// overlaps with the MP handshake.
    /// </summary>
    public IEnumerator SA() {
      KXO tournament = this.manager.TO.FA();
      if (tournament.get_EO()) {
        this.sceneLoad = SceneManager.LoadSceneAsync(tournament.CO.Z);
        SJO sessionInfo = this.manager.AO.get_DN();
        JXO setupInfo = this.manager.VO.get_ZL();
        int restart = this.get_AA();
        // The same restart value goes to stats and to YO, and it later chooses between the
        // RaceStart and RaceRematch events.
        this.stats.set_WO(restart);
        this.manager.YO.TO(restart);
        this.ZO.SO.SetActive(true);
        bool wasReadySent = false;
        this.gameState.MP(tournament, sessionInfo, setupInfo, (Action) (() => wasReadySent = true));
        this.starting = true;
        // Yields one frame at a time until the scene has loaded and MP has invoked the ready
        // callback. The order in which these finish does not matter.
        while (!this.sceneLoad.isDone || !wasReadySent)
          yield return null;
        this.stats.IO();
        this.ZO.SO.SetActive(false);
        this.manager.TY(false);
        if (restart == 0) {
          ZBO.JO(EventCategory.GlobalTournaments, "RaceStart", (string) null, new long?());
        } else {
          ZBO.JO(EventCategory.GlobalTournaments, "RaceRematch", "RoomView", new long?());
        }
        string screen = "Global Tournament";
        Dictionary<string, object> parameters = new Dictionary<string, object>();
        parameters.Add("Restart", (object) (restart > 0));
        parameters.Add("Arena", (object) tournament.CO.Z);
        ERO.PO(screen, parameters);
      }
    }

    public void LA() {
      this.ZO.VY();
    }

    private void OnNotification(Support.SGNotificationType notificationType) {
      // Refreshes only when the view is active in the hierarchy and the notification type is CO.
      if (!((Component) this.ZO).gameObject.activeInHierarchy || notificationType != Support.SGNotificationType.CO)
        return;
      this.ZG();
    }

    private void OnResumed(NWO.PauseLength pauseLength) {
      if (this.Status != SWO.CO)
        return;
      this.ZG();
    }

    private void OnRefreshingChanged(bool active) {
      this.refreshing = active;
      this.UpdateBusyIndicator();
    }

    private void OnSubmittingChanged(bool active) {
      this.submitting = active;
      this.UpdateBusyIndicator();
    }

    private void OnRefreshed(bool success) {
      if (!success)
        return;
      this.LA();
    }
  }
}
