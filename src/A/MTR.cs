/*
 * Runs a DER screen that shows the VR view and keeps the tournament data on it current. On opening
 * and on resume, it refreshes friendly tournaments through roomManager.ReboundPromoPrefab.XY when
 * the player is logged in with Facebook. It refreshes global tournaments through
 * roomManager.ReceivedInvitationRoomPrefab.AO once player.XA reaches settings.NR.SR.I.
 * Notifications force these refreshes while Status is IER.Creating. A Facebook connect flow runs
 * through OM, ConnectWithFacebook and the login-state handler, linked by connectRequested.
 */
using JetBrains.Annotations;
using Support;
using UnityEngine;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
    public sealed class MTR : DER
    {
        public ZNA VR;
        private TER roomManager;
        private FTR gameManager;
        private FacebookLoginHelper facebook;
        private SPR settings;
        private OHR player;
        private OFR notifications;
        /// <summary>
        /// ConnectWithFacebook sets this. It is cleared only when a later state change finds the
        /// player LoggedIn while Status is IER.Creating.
        /// </summary>
        private bool connectRequested;

        public override string BW
        {
            get { return "MainScreen"; }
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
            get
            {
                return VR.gameObject;
            }
        }

        public override QER LW
        {
            get { return QER.Basic; }
        }

        /// <summary>
        /// Both refreshes run before the view is shown and pass false for ignoreTime.
        /// </summary>
        public override void NC()
        {
            UER.RR(UER.Category.Beginning, "Main");
            VR.WA(this, gameManager, settings, player, facebook, roomManager);
            RefreshFriendlyTournaments(false);
            RefreshGlobalTournaments(false);
            VR.gameObject.SetActive(true);
            ShowFacebookHint();
        }

        /// <summary>
        /// Skipped while player.XA is below settings.NR.SR.I: with a limit of 5 and XA at 4,
        /// nothing is requested. VR.JA runs only when the refresh reports new data.
        /// </summary>
        private void RefreshGlobalTournaments(bool ignoreTime)
        {
            var limit = settings.NR.SR.I;
            if (player.XA < limit) return;
            roomManager.ReceivedInvitationRoomPrefab.AO(OnGlobalTournamentsRefreshed, null, ignoreTime);
        }

        public override void AC()
        {
            VR.CA();
        }

        public override void VC()
        {
            VR.gameObject.SetActive(false);
        }
        
        [UsedImplicitlyAttribute]
        private void Start()
        {
            roomManager = Registry.Get<TER>();
            gameManager = Registry.Get<FTR>();
            facebook = Registry.Get<FacebookLoginHelper>();
            settings = Registry.Get<SPR>();
            player = Registry.Get<OHR>();
            notifications = Registry.Get<OFR>();
            facebook.OnStateChange += FacebookLoginHelper_OnStateChanged;
            notifications.VR += OnNotificationPerformed;
            Registry.Get<OER>().PR += OnPausedOrResumed;
        }

        public void JM()
        {
            roomManager.ShowCharacterScreen();
        }

        /// <summary>
        /// A logged-in player goes straight to the promo. Anyone else gets a dialog whose message
        /// includes settings.NR.ZR.I and whose button calls ConnectWithFacebook.
        /// </summary>
        public void OM()
        {
            var cost = settings.NR.ZR.I;
            if (facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                roomManager.ShowReboundPromo();
            }
            else
            {
                roomManager.ShowDialog("FacebookConnect", new LocalizedText("dialog.friendlytournaments.title"), new LocalizedText("dialog.friendlytournaments.message", cost), DialogImage.ART6,
                    new NLR.LKR(new LocalizedText("facebook.connect.button"), ConnectWithFacebook, ButtonColor.Purple));
                WFR.BR(EventCategory.Facebook, "DialogShown");
            }
        }

        /// <summary>
        /// Uses the same XA threshold as RefreshGlobalTournaments.
        /// </summary>
        public void GM()
        {
            var limit = settings.NR.SR.I;
            if (player.XA < limit) return;
            roomManager.ShowReceivedInvitationRoom();
        }

        /// <summary>
        /// While Status is IER.Creating, any login change refreshes friendly tournaments and
        /// redraws through VR.CA. The promo opens only if a connect was requested and the new state
        /// is LoggedIn.
        /// </summary>
        private void FacebookLoginHelper_OnStateChanged()
        {
            if (Status == IER.Creating)
            {
                roomManager.ReboundPromoPrefab.XY(VR.CA, true, false);
                VR.CA();
            }
            ShowFacebookHint();
            if (!connectRequested || Status != IER.Creating) return;

            if (facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                roomManager.ShowReboundPromo();
                connectRequested = false;
                WFR.BR(EventCategory.Facebook, "Connected");
            }
        }

        private void ShowFacebookHint()
        {
            if (roomManager.AutomaticallySwitchingActivities) return;
            
            // Every condition must hold: no automatic switching, player.UJ set,
            // "FriendlyTournaments2" not yet marked, not logged in, and XA of at least 10.
            // DismissMessage marks the flag, which stops the hint from showing again.
            if (player.UJ && !player.TC("FriendlyTournaments2") && facebook.CurrentState == FacebookLoginHelper.State.NotLoggedIn && player.XA >= 10)
            {
                roomManager.ShowMessageDialog("FriendlyTournaments2", new LocalizedText("speech.friendlytournaments2"), false, true, DismissMessage);
            }
        }
        
        private void RefreshFriendlyTournaments(bool ignoreTime)
        {
            if (facebook.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                roomManager.ReboundPromoPrefab.XY(VR.CA, true, ignoreTime);
            }
        }

        private void OnGlobalTournamentsRefreshed(bool updated)
        {
            if (updated) VR.JA();
        }
        
        private void OnNotificationPerformed(SGNotificationType notificationType)
        {
            if (SBR.CA) Debug.Log("MainScreen received notification of type " + notificationType);

            switch (notificationType)
            {
                case SGNotificationType.I:
                case SGNotificationType.Z:

                    if (Status == IER.Creating)
                    {
                        RefreshFriendlyTournaments(true);
                    }

                    break;

                case SGNotificationType.NR:
                case SGNotificationType.RR:

                    if (Status == IER.Creating)
                    {
                        RefreshGlobalTournaments(true);
                    }
                    break;
            }
        }

        private void OnPausedOrResumed(OER.PauseLength pauseLength)
        {
            if (Status != IER.Creating) return;

            RefreshFriendlyTournaments(false);
            RefreshGlobalTournaments(false);
        }

        private void ConnectWithFacebook()
        {
            WFR.BR(EventCategory.Facebook, "Connect", "FriendlyTournament");
            NQR.QR("Facebook Connect");
            facebook.SignIn();
            // The flag is set only after SignIn returns, so a state change raised synchronously
            // inside SignIn does not see it.
            connectRequested = true;
        }

        private void DismissMessage()
        {
            player.PC("FriendlyTournaments2");
        }
    }
}
