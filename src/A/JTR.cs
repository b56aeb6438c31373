/*
 * Keeps a cache of tournaments keyed by id I, refreshes it through tournamentService.LR and pushes
 * it to the VR view. AO is the fetch path. It reuses the cache within 10 seconds of the last fetch
 * or while results are being submitted. Otherwise it fetches and merges through KJ only when the
 * data changed, raising BV with true before and false after. KJ merges a list, notifies for
 * tournaments that are still active, and calls FJ, which redraws the view or defers the redraw to
 * NC while the view is hidden. IU, called each frame from Update, forces a refresh every 15
 * seconds while any tournament awaits results. OO and JO compare player.JJ() with each
 * tournament's JR and OR.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using P31;
using Support;
using Backtrace.Unity.Model.JsonData;
using UnityEngine;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
    public sealed class JTR : DER
    {
        public HLR VR;

        /// <summary>
        /// Only HJ sets this; BJ looks it up in tournaments.
        /// </summary>
        private string selectedTournamentId;

        private TER roomManager;
        private FTR gameManager;
        private OHR player;
        private RSR tournamentService;
        
        private bool loaded;
        private bool hadActiveTournament;
        private bool viewRefreshPending;
        private OFR notifications;
        private float pendingResultsTimer;
        /// <summary>
        /// Stops IU from starting a second request. Both the success callback and the failure
        /// callback passed to AO clear it.
        /// </summary>
        private bool requestingPendingResults;
        /// <summary>
        /// Holds the DateTime.UtcNow ticks of the last fetch or MO merge. ResetTournaments sets it
        /// back to 0.
        /// </summary>
        private double lastRefreshTicks;
        private bool submittingResults;
        private bool joiningTournament;
        /// <summary>
        /// KJ overwrites any entry with the same id. Entries leave only through RemoveExpired and
        /// ResetTournaments.
        /// </summary>
        private Dictionary<string, PBR> tournaments = new Dictionary<string, PBR>();
        
        
        /// <summary>
        /// Raised with true when AO starts a fetch, and with false when the fetch ends or fails, on
        /// a data reset, and in OnTournamentStarted.
        /// </summary>
        public event Action<bool> BV;
        
        public override string BW
        {
            get { return "GlobalTournamentList"; }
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

        public bool JoiningTournament
        {
            get { return joiningTournament; }
            private set { joiningTournament = value; }
        }

        /// <summary>
        /// Falls back to PBR.MR when the selected id is unknown, and schedules player.GC through
        /// MXF rather than calling it inline.
        /// </summary>
        public PBR BJ()
        {
            PBR tournament;
            // With no id selected yet, the fallback below is used as for an unknown id.
            if (selectedTournamentId != null && tournaments.TryGetValue(selectedTournamentId, out tournament)) return tournament;

            MXF.I(this, () => player.GC());
            return PBR.MR;
        }

        public bool YJ
        {
            get { return OO(BJ()); }
        }

        public bool JU
        {
            get { return loaded; }
        }

        /// <summary>
        /// AO runs before the view is activated, so a cache hit defers its redraw through FJ. The
        /// check below applies that redraw, but only once the first load has finished.
        /// </summary>
        public override void NC()
        {
            VR.Init(this, gameManager);
            AO();
            VR.gameObject.SetActive(true);

            if (viewRefreshPending && loaded)
            {
                VR.UpdateTournaments(tournaments.Values.ToList());
                viewRefreshPending = false;
            }
            
            // The "GlobalTournaments" flag is marked on the first visit only.
            if (!player.TC("GlobalTournaments")) player.PC("GlobalTournaments");
            pendingResultsTimer = 0;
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
            player = Registry.Get<OHR>();
            tournamentService = Registry.Get<RSR>();
            notifications = Registry.Get<OFR>();
            player.RA += OnDataReset;
            roomManager.BootRestartActivityPrefab.OnRequestRaceRetry += OnTournamentStarted;
            player.AA += ResetTournaments;
            notifications.VR += OnNotificationPerformed;
            Registry.Get<OER>().PR += OnPausedOrResumed;
            roomManager.LeaderboardActivityPrefab.OV += OnSubmittingResultsChanged;
        }
        
        /// <summary>
        /// Clears the cache and the load state, so the next AO fetches and shows the full loader.
        /// The ContextMenu attribute also lets it be run from the component's menu in the Unity
        /// editor.
        /// </summary>
        [ContextMenu("Simulate Conflict")]
        private void ResetTournaments()
        {
            lastRefreshTicks = 0;
            loaded = false;
            tournaments = new Dictionary<string, PBR>();
            FJ(false);
        }
        
        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (Status == IER.Creating) IU(null);
        }

        public void ZJ()
        {
            roomManager.ShowMainMenu();
        }

        /// <summary>
        /// FJ(true) sets JoiningTournament. When player.YW returns the list, OnTournamentJoined
        /// clears it again through KJ(list, true).
        /// </summary>
        public void GU()
        {
            FJ(true);
            player.YW(OnTournamentJoined);
            WFR.BR(EventCategory.GlobalTournaments, "Joined");
            NQR.QR("Join Global Tournament");
        }

        public void HJ(PBR tournament)
        {
            selectedTournamentId = tournament.I;
            roomManager.ShowGameOverDialog(false);
        }
        
        /// <summary>
        /// Recomputes hadActiveTournament on every call. After a fetch, AO compares it with MU() to
        /// catch a change in active state even when the hashes match.
        /// </summary>
        public void FJ(bool joining = false)
        {
            if (joining) JoiningTournament = true;
            
            hadActiveTournament = MU();
            if (VR.gameObject.activeInHierarchy)
            {
                VR.UpdateTournaments(tournaments.Values.ToList());
            }
            else
            {
                viewRefreshPending = true;
            }
        }

        /// <summary>
        /// When the list holds duplicate ids, the last one wins. Ids missing from the list stay
        /// cached.
        /// </summary>
        public void KJ(List<PBR> tournaments, bool joining = false)
        {
            if (joining) JoiningTournament = false;
            
            foreach (var tournament in tournaments)
            {
                if (!OO(tournament)) NotifyTournament(tournament);
                this.tournaments[tournament.I] = tournament;
            }

            FJ(false);
        }

        public void LJ()
        {
            JoiningTournament = false;
        }

        private void NotifyTournament(PBR tournament)
        {
            // Notifies when the lowest nonzero reward threshold is marked, or when the rewards are
            // not yet settled.
            if (IsFirstRewardMarked(tournament) || !AreRewardsSettled(tournament))
            {
                var reference = new LocalizedText("dialog.notifications.message.tournaments");
                notifications.JR(OFR.EventType.Z, reference, "GlobalTournaments", DialogImage.ART2);
            }
        }

        /// <summary>
        /// Rewards with RR near 0 are skipped and the rest are sorted by RR ascending. With RR
        /// values 0, 5 and 2, the reward with 2 is picked and its MR is returned. With no nonzero
        /// threshold the result is false.
        /// </summary>
        private static bool IsFirstRewardMarked(PBR tournament)
        {
            var rewards = tournament.UR.Where(HasThreshold);
            var first = rewards.OrderBy(GetThreshold).FirstOrDefault();
            return first != null && first.MR;
        }

        /// <summary>
        /// A tournament with HR false counts as settled. Otherwise any reward with ER false, or
        /// with RR above tournament.OwnTime, keeps it unsettled.
        /// </summary>
        private static bool AreRewardsSettled(PBR tournament)
        {
            if (!tournament.HR) return true;
            bool open = tournament.UR.Exists(reward => !reward.ER || reward.RR > tournament.OwnTime);
            return !open;
        }

        /// <summary>
        /// The cache window is 100000000 ticks, which is 10 seconds at 100 ns per tick. ignoreTime
        /// skips the window, but an ongoing results submission still takes the cached path:
        /// callback receives false and failed is not used.
        /// </summary>
        public void AO(Action<bool> callback = null, Action failed = null, bool ignoreTime = false)
        {
            var now = DateTime.UtcNow.Ticks;
            if (loaded)
            {
                if ((!ignoreTime && now - lastRefreshTicks < 100000000) || submittingResults)
                { 
                    if (submittingResults && SBR.CA)
                        Debug.Log("Using previous global tournaments because submitting results");
                
                    else if (SBR.CA)
                        Debug.Log("Using previous global tournaments due to cache");
                
                    FJ();
                    GVN.I(callback, false);
                    return;
                }
            }


            GVN.I(BV, true);
            // The full loader is shown only on the first load; later fetches are signalled through
            // BV alone.
            VR.SetLoaderEnabled(!loaded);
            tournamentService.LR(CallBack, Failed);
            
            void CallBack(List<PBR> received)
            {
                GVN.I(BV, false);
                lastRefreshTicks = DateTime.UtcNow.Ticks;
                
                // Merges when nothing was loaded before, when the content hashes differ, or when
                // MU() no longer matches hadActiveTournament. Expired entries are dropped before
                // the merge.
                if (!loaded || !HaveSameContents(tournaments.Values.ToList(), received) || hadActiveTournament != MU())
                {
                    if (SBR.CA) Debug.Log("Tournaments refreshed!");
                    RemoveExpired();
                    KJ(received);
                    GVN.I(callback, true);
                }
                else
                {
                    if (SBR.CA) Debug.Log("Same data, nothing to refresh!");
                    GVN.I(callback, false);
                }

                // loaded is set after the check above, so the first fetch always takes the merge
                // branch.
                if (!loaded)
                {
                    loaded = true;
                    VR.SetLoaderEnabled(false);
                }
            }

            void Failed()
            {
                GVN.I(BV, false);
                Debug.LogWarning("Failed to refresh global tournaments.");
                GVN.I(failed);
            }
        }

        private void RemoveExpired()
        {
            // The matches are copied into a list first, so the dictionary is not changed while it
            // is being enumerated.
            var remove = tournaments.Values.Where(JO).ToList();
            foreach (var r in remove) tournaments.Remove(r.I);
        }
        
        public bool MU()
        {
            return DU() != null;
        }

        public PBR DU()
        {
            return tournaments.Values.FirstOrDefault(IsActive);
        }

        /// <summary>
        /// A tournament counts as expired once player.JJ() reaches OR. OO does the same with JR,
        /// and IsActive is simply !OO.
        /// </summary>
        public bool JO(PBR tournament)
        {
            return player.JJ() >= tournament.OR;
        }

        public bool OO(PBR tournament)
        {
            return player.JJ() >= tournament.JR;
        }
        
        /// <summary>
        /// Two lists count as equal whenever their JsonHash values match.
        /// </summary>
        private bool HaveSameContents(List<PBR> a, List<PBR> b)
        {
            return ComputeHash(a) == ComputeHash(b);
        }

        private uint ComputeHash(List<PBR> list)
        {
            // Every tournament's AA(false) goes into one object hash under an empty key.
            JsonHash hasher = new JsonHash(JsonHash.HashType.Object, false, false);
            foreach (var tournament in list)
            {
                hasher.Add(string.Empty, tournament.AA(false));
            }

            return hasher.GetHash();
        }

        public void IU(Action callback)
        {
            // Skipped while a request is in flight or while roomManager.AutomaticallySwitchingActivities
            // is set. The timer does not advance then.
            if (requestingPendingResults || roomManager.AutomaticallySwitchingActivities) return;

            // A request needs more than 15 seconds of unscaled time, which is about 900 frames at
            // 60 frames per second. The timer resets after each check, whether or not QU found
            // anything.
            pendingResultsTimer += Time.unscaledDeltaTime;
            if (!(pendingResultsTimer > 15.0)) return;
            if (QU())
            {
                if (SBR.CA) Debug.Log("Requesting pending results from the server");
                requestingPendingResults = true;
                AO(refreshed =>
                {
                    requestingPendingResults = false;
                    // The caller's callback runs only when the fetch merged new data.
                    if (refreshed) GVN.I(callback);
                }, () => requestingPendingResults = false, true);
            }
            pendingResultsTimer = 0;
        }

        public bool QU()
        {
            return tournaments.Values.Any(IsAwaitingResults);
        }

        /// <summary>
        /// Counts an outside list as a fetch, so AO reuses it for the next 10 seconds.
        /// </summary>
        public void MO(List<PBR> list)
        {
            lastRefreshTicks = DateTime.UtcNow.Ticks;
            KJ(list);
        }

        private void OnDataReset(bool reset)
        {
            if (!reset) return;
            ResetTournaments();
            GVN.I(BV, false);
        }

        private void OnTournamentStarted()
        {
            GVN.I(BV, false);
        }

        private void OnNotificationPerformed(SGNotificationType notification)
        {
            if (Status != IER.Creating || notification != Support.SGNotificationType.NR) return;
            AO(null, null, true);
        }

        private void OnPausedOrResumed(OER.PauseLength pauseLength)
        {
            if (Status != IER.Creating) return;
            AO(null, null, true);
        }

        private void OnSubmittingResultsChanged(bool submitting)
        {
            submittingResults = submitting;
        }
        
        /// <summary>
        /// After the merge, the first active tournament is selected. If there is none, SBR.XA is
        /// called with a message.
        /// </summary>
        private void OnTournamentJoined(List<PBR> list)
        {
            KJ(list, true);
            var tournament = DU();
            if (tournament == null) SBR.XA("Joined a tournament but could not find an active room");
            else HJ(tournament);
        }

        private static bool HasThreshold(GBR reward)
        {
            return !Mathf.Approximately(reward.RR, 0f);
        }

        
        private static float GetThreshold(GBR reward)
        {
            return reward.RR;
        }

        private bool IsActive(PBR tournament)
        {
            return !OO(tournament);
        }

        private bool IsAwaitingResults(PBR tournament)
        {
            return OO(tournament) && !tournament.GR;
        }
    }
}
