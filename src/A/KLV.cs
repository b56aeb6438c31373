/*
 * Runs one race. When shown, it freezes time, records tier progress, spawns the arena prefab and a
 * ZMV game logic, and starts a 3-2-1 countdown that hands control to that logic. While active,
 * Update watches the selected tournament's end time for Z and BV sessions, showing a countdown
 * below 300 and quitting at zero. A race ends through NE, FE or AE depending on the session, each
 * guarded by status and XXV.I. PE quits, EE pays for a restart and UP pauses; leaving the screen
 * reloads the Boot scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using JetBrains.Annotations;
using Support;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace A
{
    public sealed class KLV : ALV
    {
        public static string WN;
        public FJV FV;
        /// <summary>
        /// These read-only properties forward to gameLogic, which SetupRace assigns; reading them
        /// before XA has run dereferences a null gameLogic.
        /// </summary>
        public float PP {
            get {
                return this.gameLogic.EN;
            }
        }
        public int EP {
            get {
                return this.gameLogic.JN();
            }
        }
        public int HP {
            get {
                return this.gameLogic.ON;
            }
        }
        public Vector3? QP {
            get {
                return this.gameLogic.HN;
            }
        }
        public Vector3 OP {
            get {
                return this.gameLogic.SV;
            }
        }
        public bool SP {
            get {
                return this.gameLogic.RN;
            }
        }
        public Camera LP {
            get {
                return this.gameLogic.YN;
            }
        }
        public override bool SA {
            get {
                return true;
            }
        }
        public SessionType XP {
            get {
                return this.gameLogic.SN;
            }
        }

        public override string PA {
            get {
                return "Gameplay";
            }
        }

        public override GameObject EA {
            get {
                return this.FV.gameObject;
            }
        }

        public override bool RA {
            get {
                return false;
            }
        }

        public override bool QA {
            get {
                return true;
            }
        }

        public override bool LA {
            get {
                return true;
            }
        }

        public override YLV DA {
            get {
                return YLV.I;
            }
        }

        private ELV screenManager;
        private KCV session;
        private ZMV gameLogic;
        private WCV arenaSettings;
        private YTV tracker;
        private QXV accountService;
        private bool countdownShown;
        /// <summary>
        /// Starts at -1 so the first countdown value always differs and gets drawn.
        /// </summary>
        private int lastSecondsLeft;
        /// <summary>
        /// Set in XA from the selected tournament's YV for Z and BV sessions, null otherwise;
        /// Update does nothing while it is null.
        /// </summary>
        private long? tournamentEndTime;
        /// <summary>
        /// Paused flag written by UP; Countdown holds while it is true.
        /// </summary>
        public bool FF = false;
        private XKV arenaConfig;
        public bool IsTestRun {
            get;
            private set;
        }
        /// <summary>
        /// Restart cost, read from ZV for Z sessions and CV for BV sessions. Any other type throws,
        /// and ZP and EE inherit that.
        /// </summary>
        public int MP {
            get {
                DXV arena = this.session.VF;

                switch(arena.HV) {
                    case SessionType.Z:
                        return this.screenManager.ZV.KI;
                    case SessionType.BV:
                        return this.screenManager.CV.KI;
                    default:
                        throw new Exception("RestartCost asked for unexpected sessionType: "+ arena.HV);
                }
            }
        }

        /// <summary>
        /// True when the cost is at most session.XN; for example, cost 5 passes with XN 5 and fails
        /// with XN 4.
        /// </summary>
        public bool ZP {
            get {
                return this.MP <= this.session.XN;
            }
        }

        /// <summary>
        /// Reads YY from MV for Z sessions and GV for BV sessions, and throws on any other type,
        /// like MP.
        /// </summary>
        public bool GP {
            get {
                DXV arena = this.session.VF;
                switch(arena.HV) {
                    case SessionType.Z:
                        return this.screenManager.MV.YY;
                    case SessionType.BV:
                        return this.screenManager.GV.YY;
                    default:
                        throw new Exception("CurrentTournamentClosed cost asked for unexpected sessionType: "+ arena.HV);
                }
            }
        }

        public void CP(bool testRun) {
            IsTestRun = testRun;
        }

        /// <summary>
        /// Time.timeScale is zeroed first; in this class only UP sets it back to 1, and only when
        /// unpaused with gameLogic.Running true. arenaConfig must be read before SetupRace, which
        /// hands it to gameLogic.XN.
        /// </summary>
        public override void XA() {
            Time.timeScale = 0f;
            string tier = this.session.VF.OV;
            FSV.FV("Arena", tier);
            HMV.MN("Started a race on " + tier + " with " + this.session.VF.BV.BV);
            this.TrackTierReached(this.session.VF.VV.NV);
            this.arenaConfig = this.session.VF.VV.PN;
            this.SetupRace ( );
            this.countdownShown = false;
            this.lastSecondsLeft = -1;
            DXV arena = this.session.VF;
            switch(arena.HV) {
                case SessionType.Z:
                    this.tournamentEndTime = this.screenManager.MV.IY().YV;
                    break;
                case SessionType.BV:
                    this.tournamentEndTime = this.screenManager.GV.IY().YV;
                    break;
                default:
                    this.tournamentEndTime = null;
                    break;
            }
        }

        /// <summary>
        /// Sends one ReachedTier event for each tier above the stored PlayerPrefs maximum, up to
        /// tier. Example: the default -1 and tier 2 send 0, 1 and 2, then store 2; tier 2 again
        /// returns at once. The early return guarantees the do loop runs at least once with a valid
        /// tier.
        /// </summary>
        private void TrackTierReached(int tier) {
            int highestPlayed = PlayerPrefs.GetInt("HighestTierPlayed", -1);
            if (tier <= highestPlayed) {
                return;
            }
            int i = highestPlayed + 1;
            do {
                DTV.MV(EventCategory.Progress, "ReachedTier", i.ToString(CultureInfo.InvariantCulture));
                i++;
            } while (i <= tier);
            PlayerPrefs.SetInt("HighestTierPlayed", tier);
        }

        /// <summary>
        /// Clears the Arena value, re-enables screenManager.BV (which SetupRace disabled), hides
        /// the view and loads Boot through JP.
        /// </summary>
        public override void ZA() {
            FSV.FV("Arena", String.Empty);
            this.screenManager.BV.enabled = true;
            this.FV.gameObject.SetActive(false);
            JP();
        }

        [UsedImplicitly]
        private void Start() {
            this.screenManager = GNN.BV<ELV>();
            this.session = GNN.BV<KCV>();
            this.arenaSettings = GNN.BV<WCV>();
            tracker = GNN.BV<YTV>();
            this.accountService = GNN.BV<QXV>();
        }

        /// <summary>
        /// Example: end time 1000 and BY() 850 give 150, which is under 300, so the countdown view
        /// appears once and NF receives 150. At 0, PE quits unless SP is true. The cast truncates,
        /// and Mathf.Max keeps the value from going negative.
        /// </summary>
        [UsedImplicitly]
        private void Update() {
            if (base.Status != ILV.BV || this.tournamentEndTime == null) {
                return;
            }
            int num = Mathf.Max(0, (int)(this.tournamentEndTime.Value - this.session.BY()));
            if (num < 300) {
                if (!this.countdownShown) {
                    this.FV.VF();
                    this.countdownShown = true;
                }
                if (num != this.lastSecondsLeft) {
                    this.FV.NF(num);
                    this.lastSecondsLeft = num;
                }
                if (num == 0 && !this.SP) {
                    this.PE();
                }
            }
        }

        /// <summary>
        /// Pauses only while Status is ILV.BV; unpausing calls UP directly.
        /// </summary>
        public void WP() {
            if (base.Status != ILV.BV)
            {
                return;
            }
            this.UP(true);
        }

        /// <summary>
        /// Passing true shows FV.HV and stops time. Passing false sets timeScale to 1 only if
        /// gameLogic.Running, otherwise leaves it at 0.
        /// </summary>
        public void UP(bool paused) {
            this.FF = paused;
            this.FV.HV.SetActive(paused);
            Time.timeScale = ((!paused) ? ((!this.gameLogic.Running) ? 0 : 1) : 0);
        }

        /// <summary>
        /// Static so ZA can call it; LoadScene by name in the default mode replaces every loaded
        /// scene.
        /// </summary>
        public static void JP() {
            SceneManager.LoadScene("Boot");
        }

        /// <summary>
        /// Spawns the AV and YV prefabs from screenManager.RV.FV; the YV instance must carry a ZMV
        /// or an exception names the arena. Test runs skip arenaSettings.AN and the start analytics
        /// but still get the countdown.
        /// </summary>
        private void SetupRace() {
            Instantiate<Transform>(this.screenManager.RV.FV.AV);
            this.gameLogic = Instantiate<Transform>(this.screenManager.RV.FV.YV).GetComponent<ZMV>();
            if (this.gameLogic == null) {
                throw new Exception("Arena " + this.session.VF.NV + " doesn't have a GameLogic object");
            } else {
                this.gameLogic.XN(this.arenaConfig);
                this.FV.ZN(this, this.gameLogic.QN);
                this.FV.gameObject.SetActive(true);
                this.FV.RV.interactable = true;
                this.screenManager.BV.enabled = false;

                if(!IsTestRun) {
                    DXV arena = this.session.VF;
                    this.arenaSettings.AN(arena.VV.AN);

                    DTV.MV(EventCategory.Gameplay, "Start", arena.OV);
                    // The tier label is one-based: VV.NV of 0 is reported as Tier 1.
                    WOV.AV("Tier " + (arena.VV.NV + 1), null);
                }
                base.StartCoroutine(this.Countdown());
            }
        }

        /// <summary>
        /// Shows 3, 2 and 1 through GN, waiting on KNN.BV with 0.5 after each and then holding
        /// frame by frame while FF is set, so pausing stretches the countdown. After 1 it calls TN
        /// and starts gameLogic with MN.
        /// </summary>
        private IEnumerator Countdown() {
            int count = 3;
            while (count >= 1) {
                this.FV.GN(count);
                yield return KNN.BV(this, 0.5f);
                while(this.FF)
                    yield return null;
                count--;
            }

            this.FV.TN();
            this.gameLogic.MN();
            yield break;
        }

        /// <summary>
        /// Every race-end method ignores the call unless Status is ILV.BV and XXV.I accepts the
        /// current arena.
        /// </summary>
        public void NE(float time, TMV reduction, bool cashCollected, bool extra, bool bonus) {
            if (base.Status != ILV.BV || !XXV.I(this.session.VF)) {
                Debug.LogWarning("EndRace triggered with a suspicious activity state. Ignoríng.");
                return;
            }
            DXV arena = this.session.VF;
            // Computed before UA submits this result, so it reflects SA as it stood before this
            // race.
            bool firstTry = this.session.SA(arena.NV) <= 0f;
            FCV result = this.session.UA(time, reduction, cashCollected, extra, bonus);
            this.screenManager.TN(arena, result, this.gameLogic.EN);
            tracker.Z(1);

            DTV.MV(EventCategory.Gameplay, "End", arena.OV, result.I);
            if (firstTry) {
                DTV.MV(EventCategory.Gameplay, "FirstTry", arena.OV, result.I);
            }
            if (cashCollected) {
                DTV.MV(EventCategory.Gameplay, PFN.BV("_CashCollectible"), arena.OV, (long)arena.EV);
            }
        }

        /// <summary>
        /// Global result: the reduction is dropped when ignoreReduction is set. CV.JI runs before
        /// submission, ZA gets false, and LN navigates away without waiting;
        /// OnGlobalResultSubmitted handles the reply.
        /// </summary>
        public void FE(float time, TMV reduction, bool ignoreReduction) {
            if (base.Status != ILV.BV || !XXV.I(this.session.VF)) {
                Debug.LogWarning("EndRace triggered with a suspicious activity state. Ignoríng.");
                return;
            }
            DXV arena = this.session.VF;
            UXV result = new UXV(this.session.SN, time, arena.BV.BV, this.session.RA(arena.BV.BV).I, this.session.MN, (!ignoreReduction) ? reduction : null);
            this.screenManager.CV.JI();
            this.session.ZA(result, this.OnGlobalResultSubmitted, false);
            this.screenManager.LN();
        }

        /// <summary>
        /// Friendly counterpart of FE: it builds the same UXV but uses ZV.JI, ZA with true, ON
        /// navigation and OnFriendlyResultSubmitted.
        /// </summary>
        public void AE(float time, TMV reduction, bool ignoreReduction) {
            if (base.Status != ILV.BV || !XXV.I(this.session.VF)) {
                Debug.LogWarning("EndRace triggered with a suspicious activity state. Ignoríng.");
                return;
            }
            DXV arena = this.session.VF;
            UXV result = new UXV(this.session.SN, time, arena.BV.BV, this.session.RA(arena.BV.BV).I, this.session.MN, (!ignoreReduction) ? reduction : null);
            this.screenManager.ZV.JI();
            this.session.ZA(result, this.OnFriendlyResultSubmitted, true);
            this.screenManager.ON();
        }

        /// <summary>
        /// Locks FV.RV and shows an overlay only for places 1 to 3, then returns the place.
        /// </summary>
        public int IE() {
            this.FV.RV.interactable = false;
            string msg = null;
            int place = this.GetPlace();
            switch(place) {
                case 1:
                    msg = "gameplay.overlay.perfect";
                    break;
                case 2:
                    msg = "gameplay.overlay.great";
                    break;
                case 3:
                    msg = "gameplay.overlay.good";
                    break;
                default:
                    break;
            }
            if (msg != null) {
                this.FV.WN(new PZV(msg, new object[0]));
            }
            return place;
        }

        /// <summary>
        /// Place is 1 plus the number of stored results with VV strictly below PP. Example: VV 10,
        /// 12 and 15 with PP 13 give 3; a tie does not push the place down, and an empty list gives
        /// 1.
        /// </summary>
        private int GetPlace() {
            List<UXV> results = this.session.VF.FV;
            int place = 1;
            foreach (UXV result in results)
                if (result.VV < PP)
                    place++;
            return place;
        }

        public void PE() {
            DXV arena = this.session.VF;
            StopAllCoroutines();
            this.UP(false);
            switch(arena.HV) {
                case SessionType.I:
                    this.session.WA();
                    this.screenManager.XN();
                    DTV.MV(EventCategory.Gameplay, "QuitRace", arena.OV);
                    break;
                case SessionType.Z:
                    this.session.WA();
                    this.screenManager.ON();
                    DTV.MV(EventCategory.FriendlyTournaments, "QuitRace");
                    break;
                case SessionType.BV:
                    this.session.WA();
                    this.screenManager.LN();
                    DTV.MV(EventCategory.GlobalTournaments, "QuitRace");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// friendly is computed before MP is read, and MP throws for types other than Z and BV, so
        /// a restart only goes through for those. After KA takes the cost, the race is reset with
        /// ZN and the countdown restarts with time unpaused.
        /// </summary>
        public void EE() {
            bool friendly = this.session.VF.HV == SessionType.Z;

            this.session.KA(MP, friendly);
            this.FV.BF();
            StopAllCoroutines();
            this.UP(false);
            this.gameLogic.ZN();
            StartCoroutine(Countdown());

            if(friendly) {
                DTV.MV(EventCategory.FriendlyTournaments, "RaceRematch", "PauseMenu");
            } else {
                DTV.MV(EventCategory.GlobalTournaments, "RaceRematch", "PauseMenu");
            }

            String triggerName = null;
            if(friendly) {
                triggerName = "Friendly Tournament";
            } else {
                triggerName = "Global Tournament";
            }
            Dictionary<string, object> nameValueAttributes = new Dictionary<string, object>();
            nameValueAttributes.Add("Restart", true);
            nameValueAttributes.Add("Arena", this.session.VF.NV);
            WOV.AV(triggerName, nameValueAttributes);
        }

        public void RE(int amount) {
            this.FV.WN(new PZV("gameplay.overlay.cash", new object[] { amount }));
        }

        /// <summary>
        /// Merges the returned list into GV through OY without finishing a creation, then calls
        /// CV.WI(true).
        /// </summary>
        private void OnGlobalResultSubmitted(List<YMV> tournaments) {
            this.screenManager.GV.OY(tournaments, false, true);
            this.screenManager.CV.WI(true);
        }

        /// <summary>
        /// Merges into MV the same way, then calls ZV.WI.
        /// </summary>
        private void OnFriendlyResultSubmitted(List<YMV> tournaments) {
            this.screenManager.MV.OY(tournaments, false, true);
            this.screenManager.ZV.WI();
        }
    }
}
