/*
 * Drives the global tournament room screen, where XA binds the view FV to the services fetched in
 * Start. CI either calls roomManager.TF with a shop section, when KI exceeds playerData.XN, or
 * starts the TI coroutine. TI runs the scene load and a server call side by side and waits for
 * both before it calls raceSession.BN. raceStarting is set once that call is issued; it then
 * blocks GI and makes OA false until XA clears it. Notifications, pause events and the per-frame
 * call from Update lead to refreshes that redraw the view through WI.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Support;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
    public sealed class GLV : ALV
    {
        public RJV FV;
        private ELV roomManager;
        private KCV playerData;
        private LDV localization;
        private QXV config;
        private WCV raceSession;
        private AsyncOperation sceneLoad;
        private FacebookLoginHelper facebook;
        private KTV notifications;
        private bool raceStarting;

        public GLV() {}

        public override string PA => @"GlobalTournamentRoom";
        public override GameObject EA => FV.gameObject;

        public override bool RA => true;
        public override bool QA => true;
        public override bool LA => true;

        public override YLV DA => YLV.Z;
        public override bool OA => !raceStarting;

        /// <summary>
        /// Reads config.BV.ZV.NV when the current room's NN flag is set, and 0 otherwise. TI logs a
        /// value of 0 as a first start and any other value as a rematch.
        /// </summary>
        public int KI => roomManager.GV.IY().NN ? config.BV.ZV.NV : 0;

        public override void XA()
        {
            FV.FN(this, localization, roomManager, config, playerData, facebook);
            FV.gameObject.SetActive(true);

            raceStarting = false;
        }

        public override void ZA()
        {
            FV.gameObject.SetActive(false);

            // Stopping coroutines abandons a running TI, which may have left QV shown, so QV is
            // hidden right after.
            StopAllCoroutines();

            FV.QV.SetActive(false);
        }

        [UsedImplicitly]private void Update()
        {
            if (Status == ILV.BV)
                roomManager.GV.WE(OnPendingResults);
        }

        private void OnPendingResults()
        {
            WI(false);
        }

        [UsedImplicitly]private void Start()
        {
            roomManager = GNN.BV<ELV>();
            playerData = GNN.BV<KCV>();
            config = GNN.BV<QXV>();
            localization = GNN.BV<LDV>();
            raceSession = GNN.BV<WCV>();
            facebook = GNN.BV<FacebookLoginHelper>();
            notifications = GNN.BV<KTV>();

            notifications.FV += OnNotification;

            roomManager.AV.UF += HideOverlay;

            GNN.BV<BLV>().XV += OnPause;
        }

        private void RefreshTournament()
        {
            roomManager.GV.XY(OnRefreshDone, null, true, true);
        }

        public void GI()
        {
            if (raceStarting) return;

            roomManager.SN();
        }

        public void CI()
        {
            // Only a KI above XN opens the shop section; KI 5 with XN 5 goes on to TI.
            if (KI > playerData.XN)
            {
                roomManager.TF(PDV.ShopSection.Z);
            }
            else
            {
                StartCoroutine(TI());
            }
        }

        public IEnumerator TI()
        {
            YMV currentRoom = roomManager.GV.IY();

            // If JV is false, the coroutine ends without loading anything or showing QV.
            if (currentRoom.JV)
            {
                sceneLoad = SceneManager.LoadSceneAsync(currentRoom.BV.I);

                NXV playerInfo = roomManager.PV.CA;
                // KI is read once, so the value stored in DV, the value passed to NV.CV and the
                // value tested for the analytics event all match.
                int restartCount = KI;

                raceSession.DV = restartCount;
                roomManager.NV.CV(restartCount);

                FV.QV.SetActive(true);

                bool serverDone = false;

                playerData.MA(currentRoom, playerInfo, ()=>serverDone=true);
                // From here on, GI returns early and OA is false until XA runs again.
                raceStarting = true;

                // The loop waits one frame per pass until both the scene load and the server
                // callback have finished.
                while (!sceneLoad.isDone || !serverDone)
                {
                    yield return null;
                }

                raceSession.BN();

                FV.QV.SetActive(false);

                roomManager.ZN(false);

                if (restartCount == 0)
                    DTV.MV(EventCategory.GlobalTournaments, "RaceStart");
                else
                    DTV.MV(EventCategory.GlobalTournaments, "RaceRematch", "RoomView");

                WOV.AV("Global Tournament", new System.Collections.Generic.Dictionary<string, object> {{"Restart", restartCount > 0},{"Arena",currentRoom.BV.I}} );
            }
        }

        /// <summary>
        /// OV is hidden only when disableGO is true; OnPendingResults and OnRefreshDone both leave
        /// it as it is.
        /// </summary>
        public void WI(bool disableGO = false)
        {
            if (disableGO)
                FV.OV.SetActive(false);

            FV.AN();
        }

        public void JI()
        {
            FV.OV.SetActive(true);
        }

        private void OnNotification(Support.SGNotificationType notificationType)
        {
            // Refreshes only for SGNotificationType.BV, and only while the view's game object is
            // active in the hierarchy.
            if(FV.gameObject.activeInHierarchy)
                if (notificationType == SGNotificationType.BV)
                    RefreshTournament();
        }

        private void HideOverlay()
        {
            FV.OV.SetActive(false);
        }

        private void OnPause(BLV.PauseLength pauseLength)
        {
            if (Status == ILV.BV)
            {
                RefreshTournament();
            }
        }

        /// <summary>
        /// A false result leaves the view as it was.
        /// </summary>
        private void OnRefreshDone(bool refreshed)
        {
            if (refreshed)
            {
                WI();
            }
        }
    }
}
