/*
 * Drives the main screen. Start resolves the services through JZY.CO and subscribes to login,
 * notification and pause events. ZN then hands those services to the ZO view, asks for friendly
 * and global tournament refreshes, shows the view and checks for a speech prompt. ZN and every
 * handler read fields assigned in Start, so Start has to run before the screen is first shown.
 * Notifications and pause events repeat the refreshes only while Status equals SWO.CO. The
 * friendly tournament dialog starts a login whose completion is finished in the login state
 * handler.
 */
namespace A
{
    using System.Collections;
    using JetBrains.Annotations;
    using UnityEngine;

    public sealed class GKO : GWO
    {
        public TCY ZO;

        /// <summary>Object responsible of shifting between screens.</summary>
        private HWO screenManager;
        private MKO viewService;
        private FacebookLoginHelper facebookLogin;
        private TJO config;
        private NMO player;
        private ABO notifications;

        /// <summary>Indicates if the player connected its facebook account through the facebook connect dialog that's seen after clicking on a tournament with high enough energy cost.</summary>
        private bool connectingFromDialog;

        public override string UP
        {
            get { return "MainScreen"; }
        }

        public override bool QP
        {
            get { return true; }
        }

        public override bool BP
        {
            get { return true; }
        }

        public override bool ON
        {
            get { return true; }
        }

        public override GameObject TP
        {
            get { return ZO.gameObject; }
        }

        public override LWO YN
        {
            get { return LWO.I; }
        }

        public override void ZN()
        {
            VWO.OO(VWO.Category.Beginning, "Main");

            ZO.ZY(this, viewService, config, player, facebookLogin, screenManager);

            // Both refreshes pass force as false here, while the notification handler passes true.
            KS(false);
            TriggerGlobalTournaments(false);

            ZO.gameObject.SetActive(true);

            WS();
        }

        /// <summary>
        /// Makes no request below the level in config.CO.QO.Z, the same gate LS uses. With a
        /// required level of 5, a player at XY 4 gets no refresh. force is passed on unchanged.
        /// </summary>
        private void TriggerGlobalTournaments(bool force)
        {
            int requiredLevel = config.CO.QO.Z;

            if (player.XY < requiredLevel)
            {
                return;
            }
            
            // GlobalTournaments_OnCompleted redraws the view through ZO.NY only when it receives
            // true, and no failure action is given.
            screenManager.TO.ZV(GlobalTournaments_OnCompleted, null, force);
        }

        public override void NN()
        {
            ZO.PY();
        }

        public override void AN()
        {
            ZO.gameObject.SetActive(false);
        }

        [UsedImplicitlyAttribute]
        private void Start()
        {
            screenManager = JZY.CO<HWO>();
            viewService = JZY.CO<MKO>();
            facebookLogin = JZY.CO<FacebookLoginHelper>();
            config = JZY.CO<TJO>();
            player = JZY.CO<NMO>();
            notifications = JZY.CO<ABO>();
            facebookLogin.OnStateChange += onFbStateChange;
            notifications.ZO += LY_NotificationReceived;
            JZY.CO<NWO>().KO += PauseQuitter_KO;
        }

        public void VS()
        {
            screenManager.JY();
        }
        
        public void DS()
        {
            // The coroutine is started before WZ is called, so the request is already under way
            // when the screen switch begins.
            StartCoroutine(SendAdImpression());

            screenManager.WZ();
        }

        private IEnumerator SendAdImpression()
        {
            string url = string.Empty;

            // The parameter name is followed directly by BMO.I when the URL is put together on the
            // next line.
            url = "?gps_adid=";

            WWW www = new WWW("https://view.adjust.com/impression/ADJUST_TRACKER_TOKEN" + url + BMO.I);

            // Yielding the WWW object suspends the coroutine until the request completes, so the
            // log line comes after the request has ended.
            yield return www;

            TXO.JY("Adjust impression sent");
        }

        public void SS()
        {
            // The energy cost is read only to fill the dialog message and is not checked against
            // the player here.
            int tournamentEnergyCost = config.CO.TO.Z;

            // Logged-in players go straight to SY. Everyone else gets a dialog whose single button
            // runs FC_OverlayButton_Clicked.
            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.SY();
            }
            else
            {
                screenManager.CZ("FacebookConnect", new TUO("dialog.friendlytournaments.title"), new TUO("dialog.friendlytournaments.message", tournamentEnergyCost), DialogImage.YO, new[] { new IEO.EEO(new TUO("facebook.connect.button"), FC_OverlayButton_Clicked, ButtonColor.OO) });
                
                ZBO.JO(EventCategory.Facebook, "DialogShown");
            }
        }

        public void LS()
        {
            // Same level gate as TriggerGlobalTournaments: below config.CO.QO.Z the call does
            // nothing.
            int minLevel = config.CO.QO.Z;

            if (player.XY < minLevel)
            {
                return;
            }

            screenManager.HY();
        }

        /// <summary>
        /// Runs on every login state change. While Status equals SWO.CO it requests the friendly
        /// tournament refresh and also calls ZO.PY directly. WS then checks the prompt again,
        /// because the prompt's condition depends on the login state.
        /// </summary>
        private void onFbStateChange()
        {
            if (Status == SWO.CO)
            {
                screenManager.XO.ZV(ZO.PY, false);
                ZO.PY();
            }

            WS();

            // The remaining steps only finish a login started from the dialog, and only while
            // Status equals SWO.CO.
            if (!connectingFromDialog || Status != SWO.CO)
            {
                return;
            }

            // connectingFromDialog is cleared only once LoggedIn is reached, so earlier state
            // changes keep the pending move to SY.
            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.SY();
                connectingFromDialog = false;
                
                ZBO.JO(EventCategory.Facebook, "Connected");
            }
        }

        /// <summary>
        /// Does nothing while the screen manager is switching activities on its own.
        /// </summary>
        private void WS()
        { 
            if (screenManager.AutomaticallySwitchingActivities)
                return;
            
            // All four conditions must hold: player.DA is true, player.JN reports nothing for the
            // FriendlyTournaments2 key, the state is NotLoggedIn, and XY is at least 10, so a
            // player at XY 9 never sees the prompt. The completion action passes the same key to
            // player.XN.
            if (player.DA && !player.JN("FriendlyTournaments2") && facebookLogin.CurrentState == FacebookLoginHelper.State.NotLoggedIn && player.XY >= 10)
            {
                screenManager.OZ("FriendlyTournaments2", new TUO("speech.friendlytournaments2"), false, true, () => player.XN("FriendlyTournaments2"));
            }
        }

        private void KS(bool force)
        {
            // Friendly tournaments are refreshed only for logged-in players, and force is passed
            // on unchanged.
            if (facebookLogin.CurrentState == FacebookLoginHelper.State.LoggedIn)
            {
                screenManager.XO.ZV(ZO.PY, force);
            }
        }

        private void GlobalTournaments_OnCompleted(bool tournamentsUpdated)
        {
            if (tournamentsUpdated)
            {
                ZO.NY();
            }
        }

        private void LY_NotificationReceived(Support.SGNotificationType type)
        {
            if (TXO.ZY)
            {
                Debug.Log("MainScreen received notification of type " + type);
            }

            switch (type)
            {
                case Support.SGNotificationType.Z:
                case Support.SGNotificationType.I:
                {
                    if (Status == SWO.CO)
                    {
                        KS(true);
                    }
                    break;
                }
                case Support.SGNotificationType.CO:
                case Support.SGNotificationType.OO:
                {
                    if (Status == SWO.CO)
                    {
                        TriggerGlobalTournaments(true);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Unlike the notification path, the refreshes after a pause are not forced, and the pause
        /// length is not used.
        /// </summary>
        private void PauseQuitter_KO(NWO.PauseLength length)
        {
            if (Status == SWO.CO)
            {
                KS(false);
                TriggerGlobalTournaments(false);
            }
        }

        private void FC_OverlayButton_Clicked()
        {
            // connectingFromDialog is set so that onFbStateChange continues to SY once the login
            // reaches LoggedIn.
            ZBO.JO(EventCategory.Facebook, "Connect", "FriendlyTournament");
            ERO.RO("Facebook Connect");
            facebookLogin.SignIn();
            connectingFromDialog = true;
        }
    }
}
