/*
 * Runs a DER screen that shows one tournament through the VR view and starts a race in it. The
 * tournament always comes from roomManager.ReceivedInvitationRoomPrefab.BJ(). The same object
 * supplies the refreshes (AO, IU) and the BV event behind the loading indicator. GJ checks the fee
 * from CJ against player.YA and then runs UJ. UJ charges the fee, loads the arena scene and waits
 * for both the scene and player.SW before showing the leaderboard. Start must run before NC,
 * because NC passes on the services that Start fills in.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using P31;
using Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
    public sealed partial class ATR : DER
    {
        /// <summary>
        /// NC initializes this view with the screen and the services. Its IR object is the loading
        /// indicator, and its DR object is shown only while UJ waits for the race to load.
        /// </summary>
        public KLR VR;
        private TER roomManager;
        private OHR player;
        private FTR gameManager;
        private SPR settings;
        private IHR raceSession;
        private AsyncOperation sceneLoading;
        private FacebookLoginHelper facebook;
        private OFR notifications;
        /// <summary>
        /// UJ sets this after calling player.SW, and only NC clears it. While it is set, HW reports
        /// false and OJ does nothing.
        /// </summary>
        private bool startingRace;
        private bool submittingResults;
        private bool refreshing;

        public override string BW
        {
            get { return "GlobalTournamentRoom"; }
        }
        
        public override bool XW
        {
            get { return true; }
        }
        
        public override bool SW
        {
            get { return true; }
        }
        
        public override bool KW
        {
            get { return true; }
        }


        public override GameObject YW
        {
            get { return VR.gameObject; }
        }
        
        public override QER LW
        {
            get { return QER.Basic; }
        }

        public override bool HW
        {
            get { return !startingRace; }
        }
        
        /// <summary>
        /// Gives settings.NR.SR.AR when tournament.VA is true or player.FA equals the tournament id
        /// I, and 0 otherwise. For example, with VA false and a different FA, CJ is 0: GJ blocks
        /// only if player.YA is negative, and UJ logs "RaceStart".
        /// </summary>
        public int CJ
        {
            get
            {
                PBR tournament = roomManager.ReceivedInvitationRoomPrefab.BJ();
                return tournament.VA || player.FA == tournament.I ? settings.NR.SR.AR : 0;
            }
        }
        
        public override void NC()
        {
            VR.GA(this, gameManager, roomManager, settings, player, facebook);
            VR.gameObject.SetActive(true);
            startingRace = false;
        }

        /// <summary>
        /// Stopping coroutines here ends a UJ run that is still waiting, and DR is hidden because
        /// that run would otherwise leave it shown.
        /// </summary>
        public override void VC()
        {
            VR.gameObject.SetActive(false);
            StopAllCoroutines();
            VR.DR.SetActive(false);
        }

        /// <summary>
        /// Calls IU every frame while Status is IER.Creating. IU decides when to refresh, and the
        /// view is redrawn through MJ only when IU calls back.
        /// </summary>
        [UsedImplicitly]
        void Update()
        {
            if (Status == IER.Creating) roomManager.ReceivedInvitationRoomPrefab.IU(OnPendingResultsRefreshed);
        }

        private void OnPendingResultsRefreshed()
        {
            MJ();
        }
        
        [UsedImplicitly]
        void Start()
        {
            roomManager = Registry.Get<TER>();
            player = Registry.Get<OHR>();
            settings = Registry.Get<SPR>();
            gameManager = Registry.Get<FTR>();
            raceSession = Registry.Get<IHR>();
            facebook = Registry.Get<FacebookLoginHelper>();
            notifications = Registry.Get<OFR>();
            notifications.VR += OnNotificationPerformed;
            Registry.Get<OER>().PR += OnPausedOrResumed;
            roomManager.ReceivedInvitationRoomPrefab.BV += OnRefreshingChanged;
            roomManager.LeaderboardActivityPrefab.OV += OnSubmittingResultsChanged;
        }
        
        private void UpdateLoadingIndicator()
        {
            VR.IR.SetActive(refreshing || submittingResults);
        }
        
        /// <summary>
        /// Passing true as the last argument makes AO skip its time cache, and OnRefreshCompleted
        /// redraws only when new data arrived.
        /// </summary>
        public void NU()
        {
            roomManager.ReceivedInvitationRoomPrefab.AO(OnRefreshCompleted, null, true);
        }
        
        public void OJ()
        {
            if (startingRace) return;
            roomManager.ShowReceivedInvitationRoom();
        }
        
        /// <summary>
        /// A fee equal to player.YA still passes: a fee of 50 with YA at 50 starts UJ.
        /// </summary>
        public void GJ()
        {
            if (CJ > player.YA)
            {
                roomManager.ShowNotEnoughCurrencyMessage(ShopView.ShopSection.Currency);
                return;
            }

            StartCoroutine(UJ());
        }

        /// <summary>
        /// The order matters. The scene load starts first so it runs alongside the rest. The fee is
        /// read once into a local, so the charge, raceSession.TR and the analytics all use the same
        /// value.
        /// </summary>
        public IEnumerator UJ()
        {
            PBR tournament = roomManager.ReceivedInvitationRoomPrefab.BJ();
            // A tournament with NA false ends the coroutine before any charge or scene load.
            if (!tournament.NA) yield break;

            sceneLoading = SceneManager.LoadSceneAsync(tournament.NR.I);
            DPR currency = roomManager.CharacterSelectionActivityPrefab.Character;
            Trail category = roomManager.FriendlyTournamentCharacterSelectionActivityPrefab.SelectedTrail;
            var fee = CJ;
            raceSession.TR = fee;

            roomManager.CurrencyManager.SR(fee);
            VR.DR.SetActive(true);
            bool loaded = false;
            // The callback sets loaded, and the loop below needs it together with
            // sceneLoading.isDone. If the callback never runs, the loop keeps waiting until VC
            // stops the coroutine.
            player.SW(tournament, currency, category, () => loaded = true);
            startingRace = true;

            while (!sceneLoading.isDone || !loaded) yield return null;

            raceSession.RA();

            VR.DR.SetActive(false);
            roomManager.ShowLeaderboard(false);

            // A free race is logged as a start and a paid one as a rematch; the "Restart"
            // parameter below uses the same fee > 0 test.
            if (fee == 0)
            {
                WFR.BR(EventCategory.GlobalTournaments, "RaceStart");
            }
            else
            {
                WFR.BR(EventCategory.GlobalTournaments, "RaceRematch", "RoomView");
            }
            
            var eventParams = new Dictionary<string, object>
            {
                { "Restart", fee > 0 },
                { "Arena", tournament.NR.I }
            };
            NQR.WR("Global Tournament", eventParams);
        }

        public void MJ()
        {
            VR.UA();
        }
        
        private void OnNotificationPerformed(SGNotificationType notificationType)
        {
            // A refresh is forced only for an NR notification while the view is active in the
            // hierarchy.
            if (!YW.activeInHierarchy || notificationType != Support.SGNotificationType.NR) return;
            NU();
        }
        
        private void OnPausedOrResumed(OER.PauseLength pauseLength)
        {
            if (Status != IER.Creating) return;
            NU();
        }
        
        private void OnRefreshingChanged(bool value)
        {
            refreshing = value;
            UpdateLoadingIndicator();
        }
        
        private void OnSubmittingResultsChanged(bool value)
        {
            submittingResults = value;
            UpdateLoadingIndicator();
        }

        private void OnRefreshCompleted(bool updated)
        {
            if (updated) MJ();
        }
    }
}
