/*
 * Runs the friendly tournament room. DB binds the SQD view. JW either sends the player to the shop
 * when the buy-in exceeds dataManager.MN or starts HW. HW loads the session's scene asynchronously
 * while dataManager.AB updates the room, and waits for both before handing over to the race.
 * isStartingRace blocks LE and KV during that wait and is reset on each DB; friends updates
 * refresh the view only while it is active.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
    public sealed class UZD : GID
    {
        public SQD ND;

        public override string PV {
            get {
                return "FriendlyTournamentRoom";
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

        /// <summary>
        /// False while HW is waiting for the scene load and the room update.
        /// </summary>
        public override bool KV {
            get {
                return !isStartingRace;
            }
        }

        public int RW {
            get {
                URD user = screenManager.JD.KW();

                // Example: when the session's HD is set, the buy-in is configManager.FD.UD.ND,
                // otherwise 0. HW later reports a buy-in of 0 as RaceStart and any other value as
                // RaceRematch.
                int buyIn = user.HD ? configManager.FD.UD.ND : 0;

                return buyIn;
            }
        }

        public override void DB()
        {
            ND.EN(this, progressManager, screenManager, configManager, dataManager, facebookLogin);
            ND.gameObject.SetActive(true);

            isStartingRace = false;
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);

            // Stops HW if it is still waiting, which is the only thing here that ends that wait.
            // ND.OD is hidden because HW turns it on and would otherwise leave it on.
            StopAllCoroutines();

            ND.OD.SetActive(false);
        }

        FZD screenManager;
        USD dataManager;
        QZD progressManager;
        GUD configManager;
        PSD sessionTracker;
        AsyncOperation sceneLoad;
        FacebookLoginHelper facebookLogin;
        MCD friendsManager;

        bool isStartingRace;
        
        [UsedImplicitlyAttribute]
        void Start()
        {
            screenManager = QFN.FD<FZD>();
            dataManager = QFN.FD<USD>();
            configManager = QFN.FD<GUD>();
            progressManager = QFN.FD<QZD>();
            sessionTracker = QFN.FD<PSD>();
            facebookLogin = QFN.FD<FacebookLoginHelper>();
            friendsManager = QFN.FD<MCD>();

            friendsManager.VD += OnFriendsUpdated;
        }

        [UsedImplicitlyAttribute]
        void OnDestroy()
        {
            // friendsManager is null if Start never ran, so the unsubscribe is skipped.
            if (friendsManager != null)
            {
                friendsManager.VD -= OnFriendsUpdated;
            }
        }

        public void LE()
        {
            if (isStartingRace)
            {
                return;
            }

            screenManager.YN();
        }

        public void JW()
        {
            if (RW > dataManager.MN)
            {
                screenManager.OV(IZD.ShopSection.Z);
                return;
            }

            StartCoroutine(HW());
        }

        public IEnumerator HW()
        {
            var friendlySession = screenManager.JD.KW();

            // Nothing happens when the session's RD is false.
            if (friendlySession.RD)
            {
                sceneLoad = SceneManager.LoadSceneAsync(friendlySession.FD.I);

                IUD wager = screenManager.WD.WB;

                int buyInFee = RW;
                sessionTracker.OD = buyInFee;
                screenManager.ND.PD(buyInFee);

                ND.OD.SetActive(true);

                bool roomUpdated = false;

                // The callback only flips a local flag. The wait loop below polls that flag
                // together with sceneLoad.isDone each frame and has no timeout.
                dataManager.AB(friendlySession, wager, () => roomUpdated = true);

                isStartingRace = true;

                while (!sceneLoad.isDone || !roomUpdated)
                {
                    yield return null;
                }

                sessionTracker.GD();

                ND.OD.SetActive(false);

                screenManager.IN(false);

                if (buyInFee == 0)
                {
                    ACD.RD(EventCategory.Tournaments, "RaceStart");
                }
                else
                {
                    ACD.RD(EventCategory.Tournaments, "RaceRematch", "RoomView");
                }
            }
        }

        public void PW()
        {
            ND.WN();
        }

        void OnFriendsUpdated()
        {
            if (ND.gameObject.activeInHierarchy)
            {
                // Passes PW to screenManager.JD.YY as the callback; updates that arrive while the
                // view is inactive are ignored.
                screenManager.JD.YY(PW, true);
            }
        }
    }
}
