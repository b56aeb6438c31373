/*
 * Two screens for friendly tournaments work from a cached list. LLV sends a create request to the
 * session with a name and an arena id, and passes the resulting list to ReboundPromoPrefab. XLV
 * keeps fetched tournaments in a dictionary keyed by id, merges fetches through OY, prunes entries
 * past OR, and redraws through FV, deferring the draw when render is false. It refreshes when
 * shown, on some notifications and on app pauses while its status is ILV.BV, and empties itself on
 * session resets. It also remembers one selected id, which IY resolves later.
 */
using Backtrace.Unity.Model.JsonData;
using Support;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using P31.Meter.AnalyticsEvents;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace A
{
    public sealed class LLV : ALV
    {
        public UUV FV;

        public override string PA {
            get {
                return "FriendlyTournamentCreation";
            }
        }

        public override bool RA {
            get {
                return true;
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

        public override GameObject EA {
            get {
                return this.FV.gameObject;
            }
        }

        public override YLV DA {
            get {
                return YLV.Z;
            }
        }

        private TER screenManager;
        private AudioSubsystem dataProvider;
        private QXV accountService;
        private OHR session;
        private FacebookSocialLoginHelper facebookLoginHelper;

        /// <summary>
        /// Passes this screen and the five services from Start to FV.TV; those fields are only
        /// assigned in Start, so calling XA before Start hands TV null services.
        /// </summary>
        public override void XA() {
            this.FV.TV(this, this.screenManager, this.dataProvider, this.accountService, this.session, this.facebookLoginHelper);
            this.FV.gameObject.SetActive(true);
        }

        public override void ZA() {
            this.FV.gameObject.SetActive(false);
        }

        [UsedImplicitly]
        private void Start() {
            this.screenManager = SystemManager.GetSystem<TER>();
            this.dataProvider = SystemManager.GetSystem<AudioSubsystem>();
            this.accountService = SystemManager.GetSystem<QXV>();
            this.session = SystemManager.GetSystem<OHR>();
            this.facebookLoginHelper = SystemManager.GetSystem<FacebookSocialLoginHelper>();
        }

        /// <summary>
        /// Marks ReboundPromoPrefab through QY(true, true) before the request, then asks the
        /// session to create tournamentName on arena.I with OnTournamentCreated as the reply. Both
        /// tracking calls fire as soon as the request is sent, not when it succeeds.
        /// </summary>
        public void FY(IMV arena, string tournamentName) {
            this.screenManager.ReboundPromoPrefab.QY(true, true);
            this.session.DA(tournamentName, arena.I, this.OnTournamentCreated);
            
            EventTracker.TrackEvent(EventCategory.FriendlyTournaments, "CreatedTournament", arena.I, null);

            String triggerName = "Create Friendly Tournament";
            Dictionary<string, object> nameValueAttributes = new Dictionary<string, object>();
            nameValueAttributes.Add("Arena", arena);
            AppAnalytics.ReportEvent(triggerName, nameValueAttributes);
        }

        /// <summary>
        /// Hands the created list back with both flags true, which pairs with the QY(true, true)
        /// call made in FY.
        /// </summary>
        private void OnTournamentCreated(List<PBR> tournaments) {
            this.screenManager.ReboundPromoPrefab.OY(tournaments, true, true);
        }
    }

    public sealed class XLV : ALV
    {
        public NJV FV;
        /// <summary>
        /// True when the selected tournament has passed its JR time by session time. A missing
        /// selection yields PBR.MR, so the result then depends on that value.
        /// </summary>
        public bool YY {
            get {
                return this.CY(this.IY());
            }
        }

        public override string PA {
            get {
                return "FriendlyTournamentSelection";
            }
        }

        public override bool RA {
            get {
                return true;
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

        public override GameObject EA {
            get {
                return this.FV.gameObject;
            }
        }

        public override YLV DA {
            get {
                return YLV.Z;
            }
        }

        /// <summary>
        /// Only QY(true) sets this; OY with finishedCreating or SY clears it, and a plain refresh
        /// leaves it unchanged.
        /// </summary>
        public bool CreatingRoom {
            get;
            private set;
        }

        private string selectedTournamentId;
        private TER screenManager;
        private AudioSubsystem dataProvider;
        private OHR session;
        private RSR tournamentService;
        /// <summary>
        /// False until the first refresh that renders; while false, XY shows FV's loading state and
        /// always applies fetched data.
        /// </summary>
        private bool loaded;
        /// <summary>
        /// Whether any tournament was open and flagged (Z) when QY last ran. XY compares it with
        /// the current value, so a flagged tournament closing by time forces a refresh even if the
        /// fetched data hashes the same.
        /// </summary>
        private bool hadOpenFlagged;
        /// <summary>
        /// Set by QY when render is false; XA draws the list and clears it, but only once loaded is
        /// true.
        /// </summary>
        private bool renderPending;
        private OFR notifications;

        private Dictionary<string, PBR> tournaments = new Dictionary<string, PBR>(); // note: dictionary enumeration ordering is unspecified/by insertion order

        /// <summary>
        /// A selected id that is no longer in the dictionary schedules OnMissingTournament through
        /// KNN.I and returns PBR.MR, so callers always get a non-null value. A null
        /// selectedTournamentId makes TryGetValue throw.
        /// </summary>
        public PBR IY() {
            PBR result;
            if (!this.tournaments.TryGetValue(this.selectedTournamentId, out result)) {
                MXF.I(this, this.OnMissingTournament);
                return PBR.MR;
            }
            return result;
        }

        /// <summary>
        /// Starts a refresh and shows the view. A draw deferred by an earlier non-rendering update
        /// is done from the cached dictionary, and only after a load has completed.
        /// </summary>
        public override void XA() {
            this.FV.QV(this, this.dataProvider);
            this.XY(null, true);
            this.FV.gameObject.SetActive(true);
            if (this.renderPending && this.loaded) {
                this.FV.OV(new List<PBR>(this.tournaments.Values));
                this.renderPending = false;
            }
            // Each key goes to PC only while TC reports false for it.
            if (!this.session.TC("FriendlyTournaments")) {
                this.session.PC("FriendlyTournaments");
            }
            if (!this.session.TC("FriendlyTournaments2")) {
                this.session.PC("FriendlyTournaments2");
            }
        }

        public override void ZA() {
            this.FV.gameObject.SetActive(false);
        }

        [UsedImplicitly]
        private void Start() {
            this.screenManager = SystemManager.GetSystem<TER>();
            this.dataProvider = SystemManager.GetSystem<AudioSubsystem>();
            this.session = SystemManager.GetSystem<OHR>();
            this.tournamentService = SystemManager.GetSystem<RSR>();
            this.notifications = SystemManager.GetSystem<OFR>();
            this.session.RA += this.OnSessionChanged;
            this.session.AA += this.ResetTournaments;
            this.notifications.VR += this.OnNotification;
            
            SystemManager.GetSystem<OER>().PR += this.OnPause;
        }

        /// <summary>
        /// Replaces the dictionary rather than clearing it and renders at once, so the view shows
        /// an empty list and the next XY treats its fetch as a first load.
        /// </summary>
        private void ResetTournaments() {
            this.loaded = false;
            this.tournaments = new Dictionary<string, PBR>();
            this.QY(false, true);
        }

        // Actions

        public void EY() {
            this.screenManager.ShowMainMenu();
        }

        public void RY() {
            this.screenManager.ShowCoinPromoScreen();
        }

        /// <summary>
        /// Stores only the id, so later reads through IY see whatever the dictionary holds under it
        /// at that time.
        /// </summary>
        public void HY(PBR tournament) {
            this.selectedTournamentId = tournament.I;
            this.screenManager.ShowFriendlyTournament();
        }

        // Public API - updates state and renderers as appropriate

        public void QY(bool creating = false, bool render = true) {
            if (creating) {
                CreatingRoom = true;
            }
            this.hadOpenFlagged = this.HasOpenFlagged();
            if (render) {
                this.FV.OV(new List<PBR>(this.tournaments.Values));
            } else {
                this.renderPending = true;
            }
        }

        /// <summary>
        /// Entries are upserted by id and never removed here. NotifyIfLeaderChanged must run before
        /// each write because it compares against the entry still stored under that id; a new id
        /// has no entry and never notifies.
        /// </summary>
        public void OY(List<PBR> updated, bool finishedCreating = false, bool render = true) {
            if (finishedCreating) {
                CreatingRoom = false;
            }
            foreach (PBR tournament in updated) {
                NotifyIfLeaderChanged(tournament);
                this.tournaments[tournament.I] = tournament;
            }
            this.QY(false, render);
        }

        public void SY() {
            CreatingRoom = false;
        }

        // Logic

        private void NotifyIfLeaderChanged(PBR tournament) {
            PBR existing;
            if (this.tournaments.TryGetValue(tournament.I, out existing) && !HasFlaggedLeader(existing) && HasFlaggedLeader(tournament)) {
                this.notifications.JR(OFR.EventType.Z, new LocalizedText("dialog.notifications.message.tournaments"), "FriendlyTournaments", DialogImage.ART2);
            }
        }

        /// <summary>
        /// The leader is the UR entry with the smallest RR that is not near zero. Example: RR
        /// values 0, 12.5 and 9.1 pick the 9.1 entry, and its MR is the answer. With no timed
        /// entries FirstOrDefault gives null and the result is false.
        /// </summary>
        private static bool HasFlaggedLeader(PBR tournament) {
            GBR leader = tournament.UR.Where(new Func<GBR, bool>(HasTime)).OrderBy(new Func<GBR, float>(GetTime)).FirstOrDefault<GBR>();
            return leader != null && leader.MR;
        }

        /// <summary>
        /// Fetches through tournamentService and applies the result only when nothing is loaded
        /// yet, the content hash differs, or the open-and-flagged state changed since QY last ran.
        /// onChanged goes to GVN.I only on that branch, and forceRefresh is passed straight to FN.
        /// </summary>
        public void XY(Action onChanged = null, bool render = true, bool forceRefresh = false) {
            this.FV.MV(!this.loaded);
            this.tournamentService.FN(delegate(List<PBR> fetched) {
                if (!this.loaded || !this.IsSameData(new List<PBR>(this.tournaments.Values), fetched) || this.hadOpenFlagged != this.HasOpenFlagged()) {
                    if (HMV.AN) {
                        Debug.Log("Tournaments refreshed!");
                    }
                    // Pruning touches only the cached entries; fetched entries are then written
                    // back by OY whatever their OR time.
                    this.RemoveExpired();
                    this.OY(fetched, false, render);
                    GVN.I(onChanged);
                } else if (HMV.AN) {
                    Debug.Log("Same data, nothing to refresh!");
                }
                // loaded only flips on a rendering refresh, so a fetch with render false keeps
                // later refreshes in first-load mode.
                if (!this.loaded && render) {
                    this.loaded = true;
                    this.FV.MV(false);
                }
            }, delegate {
                Debug.LogWarning("Failed to refresh friendly tournaments.");
            }, forceRefresh);
        }

        /// <summary>
        /// Matches are copied to a list first, because removing from the dictionary while
        /// enumerating its Values would throw InvalidOperationException.
        /// </summary>
        private void RemoveExpired() {
            List<PBR> list = this.tournaments.Values.Where(new Func<PBR, bool>(this.GY)).ToList<PBR>();
            using (List<PBR>.Enumerator enumerator = list.GetEnumerator()) {
                while (enumerator.MoveNext()) {
                    PBR current = enumerator.Current;
                    this.tournaments.Remove(current.I);
                }
            }
        }

        /// <summary>
        /// Counts entries whose JR time session time has not yet reached.
        /// </summary>
        public int KY() {
            List<PBR> list = this.tournaments.Values.Where(new Func<PBR, bool>(this.IsOpen)).ToList<PBR>();
            return list.Count;
        }

        private bool HasOpenFlagged() {
            return this.tournaments.Values.Any(new Func<PBR, bool>(this.IsOpenAndFlagged));
        }

        // Predicates

        public bool GY(PBR tournament) {
            // Expired once session time reaches OR. This predicate is used for removal, separate
            // from CY below.
            return this.session.JJ() >= tournament.OR;
        }

        /// <summary>
        /// Closed once session time reaches JR; YY, IsOpen and IsOpenAndFlagged all build on this
        /// test.
        /// </summary>
        public bool CY(PBR tournament) {
            return this.session.JJ() >= tournament.JR;
        }

        private bool IsSameData(List<PBR> current, List<PBR> fetched) {
            return this.ComputeHash(current) == this.ComputeHash(fetched);
        }

        /// <summary>
        /// Hash over each tournament's AA(false), each under the same empty key, so the order of
        /// the list does not change it.
        /// </summary>
        private uint ComputeHash(List<PBR> list) {
            JsonHash hasher = new JsonHash(JsonHash.HashType.Object, false, false);
            foreach (PBR player in list) {
                hasher.Add(String.Empty, player.AA(false));
            }
            return hasher.GetHash();
        }

        /// <summary>
        /// Runs through the MXF.I call in IY when the selected id is no longer cached.
        /// </summary>
        private void OnMissingTournament() {
            this.session.GC();
        }

        /// <summary>
        /// Only a reset clears the cache; other session changes are ignored here.
        /// </summary>
        private void OnSessionChanged(bool reset) {
            if (reset) {
                this.ResetTournaments();
            }
        }

        /// <summary>
        /// Forces a refresh only while this screen's status is ILV.BV and the notification type is
        /// Z or I.
        /// </summary>
        private void OnNotification(Support.SGNotificationType type) {
            if (base.Status == ILV.BV && (type == SGNotificationType.Z || type == SGNotificationType.I)) {
                this.XY(null, true, true);
            }
        }

        /// <summary>
        /// Any pause length forces a refresh, but only while the screen's status is ILV.BV.
        /// </summary>
        private void OnPause(OER.PauseLength length) {
            if(base.Status == ILV.BV) {
                this.XY(null, true, true);
            }
        }

        // LINQ functions

        private static bool HasTime(GBR result) {
            return !Mathf.Approximately(result.RR, 0f);
        }

        private static float GetTime(GBR result) {
            return result.RR;
        }

        private bool IsOpen(PBR tournament) {
            return !this.CY(tournament);
        }

        private bool IsOpenAndFlagged(PBR tournament) {
            return tournament.Z && !this.CY(tournament);
        }
    }
}
