/*
 * Drives a screen that binds its WLD view to shared managers and keeps a friends list refreshed
 * around Facebook sign-in. Start resolves the managers through QFN.FD and subscribes to login
 * state changes, friends updates and refresh requests. DB then binds the view and replays any
 * refresh that was deferred. VW either goes straight on through screenManager.YN when already
 * logged in or offers a connect dialog, and the awaitingLogin flag lets a later state change
 * finish that path.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class AZD : GID
    {
        public WLD ND;

        public override string PV {
            get {
                return "MainScreen";
            }
        }

        public override bool CV {
            get {
                return true;
            }
        }

        public override bool GV {
            get {
                return true;
            }
        }

        public override bool LV {
            get {
                return true;
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }

        public override LID QV {
            get {
                return LID.Z;
            }
        }

        public override void DB()
        {
            // The view is bound on every DB with the managers from Start, so Start must have run
            // before the first DB.
            ND.PD(this, progressManager, configManager, dataManager, facebookLogin, screenManager);

            // Replays a refresh that RefreshFriends or OnRefreshRequested deferred while Status
            // was not KID.FD or the user was not logged in.
            if (refreshPending)
            {
                RefreshFriends();
                refreshPending = false;
            }

            ND.gameObject.SetActive(true);
        }

        public override void VB()
        {
            ND.SD();
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        FZD screenManager;
        QZD progressManager;
        FacebookLoginHelper facebookLogin;
        GUD configManager;
        USD dataManager;
        MCD friendsManager;

        bool awaitingLogin;
        bool refreshPending;

        [UsedImplicitly]
        void Start()
        {
            screenManager = QFN.FD<FZD>();
            progressManager = QFN.FD<QZD>();
            facebookLogin = QFN.FD<FacebookLoginHelper>();
            configManager = QFN.FD<GUD>();
            dataManager = QFN.FD<USD>();
            friendsManager = QFN.FD<MCD>();

            facebookLogin.OnStateChange += OnFacebookStateChanged;
            friendsManager.VD += RefreshFriends;
            screenManager.CD += OnRefreshRequested;
        }

        public void NW()
        {
            screenManager.XN();
        }

        public void VW()
        {
            // Only the connect dialog uses this reward value, as the number shown in the
            // tournaments message.
            int reward = configManager.FD.UD.I;

            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.YN();
            }
            else
            {
                var message = new IHD("dialog.friendlytournaments.message", reward);
                var closeButton = new FKD.QGD(new IHD("facebook.connect.button"), ConnectFacebook, ButtonColor.DD);

                screenManager.PN(new IHD("dialog.friendlytournaments.title"), message, DialogImage.ND, new[] { closeButton });

                ACD.RD(EventCategory.Facebook, "DialogShown");
            }
        }

        void OnFacebookStateChanged()
        {
            if (Status == KID.FD)
            {
                screenManager.JD.YY(ND.SD, false);
                ND.SD();
            }

            // Past this point a login result is handled only if ConnectFacebook set awaitingLogin.
            // A change to any state other than LoggedIn leaves the flag set, so a later change can
            // still complete the sign-in path.
            if (!awaitingLogin || Status != KID.FD)
            {
                return;
            }

            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.YN();
                awaitingLogin = false;
                ACD.RD(EventCategory.Facebook, "Connected");
            }
        }

        void RefreshFriends()
        {
            // Refreshes now only when both conditions hold; otherwise the request waits in
            // refreshPending for the next DB.
            if (Status == KID.FD && facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.JD.YY(ND.SD, false);
            }
            else
            {
                refreshPending = true;
            }
        }

        void OnRefreshRequested()
        {
            refreshPending = true;
        }

        void ConnectFacebook()
        {
            ACD.RD(EventCategory.Facebook, "Connect", "FriendlyTournament");
            facebookLogin.SignIn();
            awaitingLogin = true;
        }
    }
}
