/*
 * Runs one race. DB freezes time and records the arena and reached tiers, then StartRace spawns
 * the arena objects from screenManager.AD.ND, binds the DJD game logic and the MKD view, and
 * starts a 3-2-1 countdown that ends in gameLogic.JN. During the race OE pauses and resumes. RE
 * and JE end the race by granting rewards or submitting a score, SE quits back according to
 * session type, and CE restarts the countdown. BB hides the view and reloads the Boot scene. Many
 * read-only properties forward to gameLogic, which only StartRace assigns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
    public sealed class EZD : GID
    {
        public static string DN;

        public MKD ND;

        /// <summary>
        /// These forwarders dereference gameLogic, which is null until StartRace runs, so reading
        /// them before DB throws a NullReferenceException.
        /// </summary>
        public float LB {
            get {
                return gameLogic.AN;
            }
        }

        public int QB {
            get {
                return gameLogic.QN();
            }
        }

        public int FE {
            get {
                return gameLogic.ON;
            }
        }

        public Vector3? DE {
            get {
                return gameLogic.XN;
            }
        }

        public Vector3 NE {
            get {
                return gameLogic.OD;
            }
        }

        public bool IsTestRun { get; private set; }

        public bool VE {
            get {
                return gameLogic.TN;
            }
        }

        public Camera BE {
            get {
                return gameLogic.WN;
            }
        }

        public SessionType EE {
            get {
                return gameLogic.IN;
            }
        }

        public override string PV {
            get {
                return "Gameplay";
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }

        public override bool CV {
            get {
                return false;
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

        public override LID QV {
            get {
                return LID.I;
            }
        }

        FZD screenManager;
        USD dataManager;
        DJD gameLogic;
        PSD sessionTracker;
        NCD statsTracker;
        GUD configManager;

        public bool WN;

        /// <summary>
        /// The total number of cash collectible present in current race. It might be higher than player is currently able to collect.
        /// </summary>
        public int WE {
            get {
                return screenManager.PD.RW;
            }
        }

        /// <summary>
        /// Returns if the cash collectible availability matches the current max count allowed (player amount).
        /// </summary>
        public bool YE {
            // Example: 4 collectibles in the race and a dataManager.MN of 5 give true; 6
            // collectibles give false.
            get {
                return WE <= dataManager.MN;
            }
        }

        public bool AE {
            get {
                return screenManager.JD.LW;
            }
        }

        GJD gameLogicSettings;

        /// <summary>
        /// An test run doesn't generate logs and doesn't affect the gameplay.
        /// </summary>
        public void TE(bool isTestRun)
        {
            IsTestRun = isTestRun;
        }

        public override void DB()
        {
            // Scaled time stays at zero through setup. OE is the only place here that sets it back
            // to 1, and only once gameLogic reports Running.
            Time.timeScale = 0f;

            string arena = dataManager.SN.TD;
            // The arena value set here is cleared with null in BB, so the two calls stay paired.
            DID.TD("Arena", arena);
            DID.YD("Started a race on " + arena + " with " + dataManager.SN.Z.FD);

            TrackReachedTiers(dataManager.SN.FD.VN);

            // Must be assigned before StartRace, which passes it to gameLogic.RN.
            gameLogicSettings = dataManager.SN.FD.WN;
            StartRace();
        }

        void TrackReachedTiers(int tier)
        {
            // The default of -1 when nothing is stored means a first race at tier 0 still counts
            // as reached. Example: a stored 1 and a tier of 4 log tiers 2, 3 and 4 and then store
            // 4; a tier of 1 or lower logs nothing.
            int highestTier = PlayerPrefs.GetInt("HighestTierPlayed", -1);

            if (tier <= highestTier)
            {
                return;
            }

            for (int reachedTier = highestTier + 1; reachedTier <= tier; reachedTier++)
            {
                // Invariant culture keeps the tier label the same on every device locale.
                ACD.RD(EventCategory.Progress, "ReachedTier", reachedTier.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            PlayerPrefs.SetInt("HighestTierPlayed", tier);
        }

        public override void BB()
        {
            DID.TD("Arena", null);
            // Undoes the disable done in StartRace.
            screenManager.FD.enabled = true;
            ND.gameObject.SetActive(false);
            IE();
        }

        [UsedImplicitly]
        void Start()
        {
            screenManager = QFN.FD<FZD>();
            dataManager = QFN.FD<USD>();
            sessionTracker = QFN.FD<PSD>();
            statsTracker = QFN.FD<NCD>();
            configManager = QFN.FD<GUD>();
        }

        public void ME()
        {
            if (Status == KID.FD)
            {
                OE(true);
            }
        }

        public void OE(bool paused)
        {
            WN = paused;

            ND.TD.SetActive(paused);

            // Unpausing restores normal speed only while gameLogic is running, so unpausing during
            // the countdown keeps time frozen at zero.
            Time.timeScale = paused ? 0f : gameLogic.Running ? 1f : 0f;
        }

        public static void IE()
        {
            SceneManager.LoadScene("Boot");
        }

        void StartRace()
        {
            // Both prefabs come from screenManager.AD.ND. The second one must carry a DJD
            // component, or the race is aborted with an exception that names the arena.
            Instantiate(screenManager.AD.ND.BD);

            gameLogic = Instantiate(screenManager.AD.ND.ED).GetComponent<DJD>();

            if (gameLogic == null)
            {
                throw new Exception("Arena " + dataManager.SN.DD + " doesn't have a GameLogic object");
            }

            gameLogic.RN(gameLogicSettings);

            ND.JN(this, gameLogic.MN);
            ND.gameObject.SetActive(true);

            // Re-enabled for each race because HE makes it non-interactable when the race ends.
            ND.AD.interactable = true;

            screenManager.FD.enabled = false;

            // A test run skips session tracking and the Start analytics event.
            if (!IsTestRun)
            {
                FRD sData = dataManager.SN;
                sessionTracker.FN(sData.FD.NN);
                ACD.RD(EventCategory.Gameplay, "Start", sData.TD);
            }

            StartCoroutine(Countdown());
        }

        IEnumerator Countdown()
        {
            // Shows 3, 2 and 1 with a half-second wait after each. After every wait the loop
            // stalls for as long as WN is set, so a pause holds the countdown before the next
            // number.
            for (int count = 3; count >= 1; --count)
            {
                ND.HN(count);

                yield return KFN.FD(this, 0.5f);

                while (WN)
                {
                    yield return null;
                }
            }

            ND.PN();
            gameLogic.JN();
        }

        public void RE(float raceTime, BJD director, bool collectedCash, bool extraBonus, bool specialBonus)
        {
            // Both end paths refuse to run unless Status is KID.FD and DRD.I accepts the current
            // session data.
            if (Status != KID.FD || !DRD.I(dataManager.SN))
            {
                Debug.LogWarning("EndRace triggered with a suspicious activity state. Ignoríng.");
                return;
            }

            FRD sData = dataManager.SN;

            // Read before dataManager.UB is called; a value of zero or below from WB marks a first
            // try.
            bool isFirstTry = dataManager.WB(sData.DD) <= 0f;

            ESD rewards = dataManager.UB(raceTime, director, collectedCash, extraBonus, specialBonus);
            screenManager.UN(sData, rewards, gameLogic.AN);

            statsTracker.Z(1);
            ACD.RD(EventCategory.Gameplay, "End", sData.TD, rewards.I);

            if (isFirstTry)
            {
                ACD.RD(EventCategory.Gameplay, "FirstTry", sData.TD, rewards.I);
            }

            if (collectedCash)
            {
                ACD.RD(EventCategory.Gameplay, ODN.FD("_CashCollectible"), sData.TD, sData.WD);
            }
        }

        public void JE(float time, BJD recordedDirector, bool discardDirector)
        {
            if (Status != KID.FD || !DRD.I(dataManager.SN))
            {
                Debug.LogWarning("EndRace triggered with a suspicious activity state. Ignoríng.");
                return;
            }

            FRD sData = dataManager.SN;

            string zoneName = sData.Z.FD;
            string playerName = dataManager.AN;

            float raceTime = time;
            string zone = zoneName;

            // The score carries the zone's prize pool from dataManager.NB and the rank from
            // dataManager.ON, not the rank from CalculateRank.
            int prizePool = dataManager.NB(zoneName).I;

            int rank = dataManager.ON;

            BJD director;

            // When discardDirector is true, the score is sent without the recorded BJD.
            if (discardDirector)
            {
                director = null;
            }
            else
            {
                director = recordedDirector;
            }

            YRD score = new YRD(playerName, raceTime, zone, prizePool, rank, director);

            dataManager.XB(score, OnScoresReceived);

            // Called right after XB, without waiting for OnScoresReceived.
            screenManager.TN();
        }

        public int HE()
        {
            ND.AD.interactable = false;

            string text = null;

            var rank = CalculateRank();

            switch (rank)
            {
                case 1:
                    text = "gameplay.overlay.perfect";
                    break;
                case 2:
                    text = "gameplay.overlay.great";
                    break;
                case 3:
                    text = "gameplay.overlay.good";
                    break;
            }

            if (text != null)
            {
                ND.SN(new IHD(text));
            }

            return rank;
        }

        int CalculateRank()
        {
            var results = dataManager.SN.ND;

            // The rank starts at 1 and rises by one for each stored result whose DD is strictly
            // below this race's LB. Example: DD values of 10, 12 and 15 with an LB of 13 give rank
            // 3 and the good overlay. A tie does not worsen the rank, an empty list gives rank 1,
            // and rank 4 or worse shows no overlay.
            int rank = 1;

            for (int i = 0; i < results.Count; i++)
            {
                YRD current = results[i];

                if (current.DD < LB)
                {
                    rank++;
                }
            }

            return rank;
        }

        public void SE()
        {
            var sData = dataManager.SN;

            // Stopping coroutines first ends any running countdown before time is unpaused.
            StopAllCoroutines();

            OE(false);

            // Session types other than these two cases only stop coroutines and unpause.
            switch (sData.YD)
            {
                case SessionType.I:
                    dataManager.ZB();
                    screenManager.XN();
                    ACD.RD(EventCategory.Gameplay, "QuitRace", sData.TD);
                    break;
                case SessionType.Z:
                    dataManager.ZB();
                    screenManager.TN();
                    ACD.RD(EventCategory.Tournaments, "QuitRace");
                    break;
            }
        }

        public void CE()
        {
            // Restarts in this order: dataManager.TB with the configured value, view reset, old
            // countdown stopped, unpause, gameLogic reset, then a fresh countdown. The order
            // ensures only one countdown coroutine runs.
            dataManager.TB(configManager.FD.UD.ND);
            ND.LN();
            StopAllCoroutines();
            OE(false);
            gameLogic.PN();
            StartCoroutine(Countdown());
            ACD.RD(EventCategory.Tournaments, "RaceRematch", "PauseMenu");
        }

        public void GE(int cash)
        {
            ND.SN(new IHD("gameplay.overlay.cash", cash));
        }

        void OnScoresReceived(List<URD> users)
        {
            screenManager.JD.VY(users, false, true);
            screenManager.PD.PW();
        }
    }
}
