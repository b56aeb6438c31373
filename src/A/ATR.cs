using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using P31;
using Support;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
    public sealed class ATR : DER
    {
        public KLR VR;
        private TER roomManager;
        private OHR player;
        private FTR gameManager;
        private SPR settings;
        private IHR raceSession;
        private AsyncOperation sceneLoading;
        private FacebookLoginHelper facebook;
        private OFR notifications;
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
            get { return QER.Z; }
        }

        public override bool HW
        {
            get { return !startingRace; }
        }
        
        /// <summary>
        /// The fee is charged only for a rematch: when the tournament flag VA is set or the
        /// player's FA already equals this tournament's id. A first race is free (0).
        /// </summary>
        public int CJ
        {
            get
            {
                PBR tournament = roomManager.SR.BJ();
                return tournament.VA || player.FA == tournament.I ? settings.NR.SR.AR : 0;
            }
        }
        
        public override void NC()
        {
            VR.GA(this, gameManager, roomManager, settings, player, facebook);
            VR.gameObject.SetActive(true);
            startingRace = false;
        }

        public override void VC()
        {
            VR.gameObject.SetActive(false);
            // Stops a pending UJ coroutine so a closed room does not finish loading the race or
            // hide the loading panel later.
            StopAllCoroutines();
            VR.DR.SetActive(false);
        }

        [UsedImplicitly]
        void Update()
        {
            // Polled every frame while the room is in status NR. IU itself throttles the requests
            // to one check every 15 seconds.
            if (Status == IER.NR) roomManager.SR.IU(OnPendingResultsRefreshed);
        }

        private void OnPendingResultsRefreshed()
        {
            MJ();
        }
        
        [UsedImplicitly]
        void Start()
        {
            roomManager = PVA.NR<TER>();
            player = PVA.NR<OHR>();
            settings = PVA.NR<SPR>();
            gameManager = PVA.NR<FTR>();
            raceSession = PVA.NR<IHR>();
            facebook = PVA.NR<FacebookLoginHelper>();
            notifications = PVA.NR<OFR>();
            notifications.VR += OnNotificationPerformed;
            PVA.NR<OER>().PR += OnPausedOrResumed;
            roomManager.SR.BV += OnRefreshingChanged;
            roomManager.MR.OV += OnSubmittingResultsChanged;
        }
        
        private void UpdateLoadingIndicator()
        {
            // One indicator serves two independent flags. It stays visible until both the refresh
            // and the submission report false.
            VR.IR.SetActive(refreshing || submittingResults);
        }
        
        public void NU()
        {
            roomManager.SR.AO(OnRefreshCompleted, null, true);
        }
        
        public void OJ()
        {
            if (startingRace) return;
            roomManager.TA();
        }
        
        public void GJ()
        {
            // If the fee is more than YA, the shop opens instead of the race, so the coroutine
            // never runs with a shortfall.
            if (CJ > player.YA)
            {
                roomManager.LV(TTR.ShopSection.Z);
                return;
            }

            StartCoroutine(UJ());
        }

        /// <summary>
        /// Starts the scene load before charging, then waits for both the scene and the player's SW
        /// callback before calling RA, so the race session never starts on a half-loaded track.
        /// </summary>
        public IEnumerator UJ()
        {
            PBR tournament = roomManager.SR.BJ();
            // Exits without loading, charging or setting startingRace when the tournament's NA
            // flag is false.
            if (!tournament.NA) yield break;

            sceneLoading = SceneManager.LoadSceneAsync(tournament.NR.I);
            DPR currency = roomManager.OR.CC;
            BBR category = roomManager.GR.KM;
            var fee = CJ;
            // The fee is read once into a local variable so the charge, the session value and the
            // analytics all use the same number, even if CJ changes during the load.
            raceSession.TR = fee;

            roomManager.AR.SR(fee);
            VR.DR.SetActive(true);
            bool loaded = false;
            player.SW(tournament, currency, category, () => loaded = true);
            // Set only after the fee is charged. From here HW returns false and OJ ignores
            // leaving, until NC resets it.
            startingRace = true;

            while (!sceneLoading.isDone || !loaded) yield return null;

            raceSession.RA();

            VR.DR.SetActive(false);
            roomManager.HA(false);

            // A fee of zero means a first start. Any positive fee is logged as a rematch from this
            // room.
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
            // Reacts only to the global-tournament notification type, and only while the view is
            // visible in the hierarchy.
            if (!YW.activeInHierarchy || notificationType != Support.SGNotificationType.NR) return;
            NU();
        }
        
        private void OnPausedOrResumed(OER.PauseLength pauseLength)
        {
            if (Status != IER.NR) return;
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
