/*
 * Keeps the global tournament list keyed by each tournament's I, merges responses from
 * tournamentService.AN into it, and redraws the view FV. XY skips the merge when the stored list
 * hashes the same as the response and CE has not changed since the last redraw. Otherwise it
 * removes finished entries, merges, and reports true. While Status is ILV.BV, Update calls WE
 * every frame, and every 15 seconds of unscaled time WE refreshes if any tournament awaits
 * results. ZE and OnJoined set and clear JoiningTournament and select the active room as current.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using Support;
using UnityEngine;

namespace A
{
    public sealed class ULV : ALV
    {
        private Dictionary<string, YMV> tournaments = new Dictionary<string, YMV>();
        public PJV FV;

        /// <summary>
        /// Set by HY and looked up by IY; it can name an entry that RemoveFinished or a reset has
        /// since dropped.
        /// </summary>
        private string currentRoomId;
        private ELV roomManager;
        private LDV localization;
        private KCV playerData;
        private SGV tournamentService;
        private bool loaded;
        private bool hadActiveRoom;
        private bool viewOutdated;
        private KTV notifications;

        private float refreshTimer;
        private bool refreshing;
        private bool joining;
        
        public bool JoiningTournament { get { return joining; } private set { joining = value; } }

        public ULV() { }

        public override string PA => @"GlobalTournamentList";
        public override GameObject EA => FV.gameObject;

        public override bool RA => true;
        public override bool QA => true;
        public override bool LA => true;

        public override YLV DA => YLV.Z;

        public YMV IY()
        {
            // A null id and a missing entry are handled the same way: HandleMissingRoom goes to
            // KNN.I and YMV.HV is returned.
            if (currentRoomId == null || !tournaments.TryGetValue(currentRoomId, out var room))
            {
                KNN.I(this, HandleMissingRoom);
                return YMV.HV;
            }

            return room;
        }

        public bool YY => CY(IY());
        public bool KE => loaded;

        public override void XA()
        {
            FV.QV(this, localization);
            XY();
            FV.gameObject.SetActive(true);

            // A refresh run with informView false sets viewOutdated instead of redrawing, so XA
            // pushes the stored list once loaded is true.
            if(viewOutdated && loaded)
            {
                FV.OV(tournaments.Values.ToList());
                viewOutdated = false;
            }

            if (!playerData.HI(@"GlobalTournaments"))
            {
                playerData.QI(@"GlobalTournaments");
            }

            // Resetting here means WE's first check comes at least 15 seconds after the screen is
            // shown.
            refreshTimer = 0f;
        }

        public override void ZA()
        {
            FV.gameObject.SetActive(false);
        }

        [UsedImplicitly]private void Start()
        {
            roomManager = GNN.BV<ELV>();
            localization = GNN.BV<LDV>();
            playerData = GNN.BV<KCV>();
            tournamentService = GNN.BV<SGV>();
            notifications = GNN.BV<KTV>();

            playerData.BN += OnDataReset;
            playerData.VN += ResetTournaments;
            notifications.FV += OnNotification;

            GNN.BV<BLV>().XV += OnPause;
        }

        [ContextMenu("Simulate Conflict")]
        private void ResetTournaments()
        {
            loaded = false;
            // Assigning a new dictionary and clearing loaded makes the next XY merge without the
            // hash comparison; QY then sends the empty list to the view.
            tournaments = new Dictionary<string, YMV>();

            QY();
        }

        [UsedImplicitly]private void Update()
        {
            if (Status == ILV.BV)
                WE(null);
        }

        public void EY()
        {
            roomManager.RN();
        }

        public void ZE()
        {
            // QY(true) sets JoiningTournament before the join request; OnJoined clears it by
            // calling OY with joiningTournament true, and SY also clears it.
            QY(true);

            playerData.LA(OnJoined);
            
            DTV.MV(EventCategory.GlobalTournaments, "Joined");
            WOV.SV("Join Global Tournament", null);
        }

        public void HY(YMV a)
        {
            currentRoomId = a.I;
            roomManager.LN();
        }

        public void QY(bool joiningTournament=false, bool informView=true)
        {
            if (joiningTournament) JoiningTournament = true;
            // hadActiveRoom records CE at each redraw, so XY can tell that an active room appeared
            // or went away even when the list hash is unchanged.
            hadActiveRoom = CE();

            if(informView) FV.OV(tournaments.Values.ToList());
            else viewOutdated = true;
        }

        public void OY(List<YMV> a, bool joiningTournament=false, bool informView = true)
        {
            if (joiningTournament) JoiningTournament = false;
            
            foreach (var tournament in a)
            {
                // Only tournaments for which CY is false can raise a notification.
                if (!CY(tournament))
                {
                    NotifyIfAvailable(tournament);
                }
                // The indexer replaces any entry with the same I, so repeated ids never duplicate;
                // tournaments absent from a stay in the dictionary.
                tournaments[tournament.I] = tournament;
            }

            QY(informView:informView);
        }

        public void SY()
        {
            JoiningTournament = false;
        }

        private void NotifyIfAvailable(YMV tournament)
        {
            bool wasTimeSpent = IsFirstTimedRequirementMet(tournament);
            // Despite its name, this is true when any requirement is unmet. A tournament whose TV
            // is false counts as fully met, so only the timed check can notify for it.
            bool wasMinCoins = !AllRequirementsMet(tournament);
            if (wasTimeSpent || wasMinCoins)
            {
                notifications.YV(KTV.EventType.Z, new PZV("dialog.notifications.message.tournaments"), @"GlobalTournaments", DialogImage.Z);
            }
        }

        private static bool IsFirstTimedRequirementMet(YMV tournament)
        {
            // Requirements whose VV is approximately 0 are skipped and the rest are sorted
            // ascending. With times 0, 4 and 2, the one with 2 is picked and its RV is returned.
            var timedRequirements = tournament.RV.Where(HasTime).OrderBy(GetTime);
            UXV requiredHours = timedRequirements.FirstOrDefault();
            
            return requiredHours != null && requiredHours.RV;
        }

        private static bool AllRequirementsMet(YMV tournament)
        {
            if (!tournament.TV) return true;
            // A requirement fails when SV is false or its VV exceeds OwnTime: VV 3 with OwnTime 2
            // fails, while VV 2 with OwnTime 2 passes.
            bool b = tournament.RV.Exists(requirement => !requirement.SV || requirement.VV > tournament.OwnTime);
            return !b;
        }

        public void XY(Action<bool> onDone = null, Action onFailed = null, bool informView = true, bool serverBypassCache = false)
        {
            // KV receives true until the list has loaded once.
            FV.KV(!loaded);

            tournamentService.AN(delegate(List<YMV> received)
            {
                // The check requires loaded, so before the first load every response is merged.
                if (loaded && TY(tournaments.Values.ToList(), received) && hadActiveRoom == CE())
                {
                    if(HMV.AN) UnityEngine.Debug.Log("Same data, nothing to refresh!");
                    GVN.I(onDone, false);
                }
                else
                {
                    if(HMV.AN) UnityEngine.Debug.Log("Tournaments refreshed!");
                    // Removal happens before the merge, so a finished tournament that is still in
                    // the response is added back by OY.
                    RemoveFinished();

                    OY(received, informView:informView);

                    GVN.I(onDone, true);
                }

                // loaded is set only when informView is true, so calls with informView false keep
                // skipping the hash check.
                if (!loaded && informView)
                {
                    loaded = true;
                    FV.KV(false);
                }
            }, delegate
            {
                UnityEngine.Debug.LogWarning("Failed to refresh global tournaments.");
                GVN.I(onFailed);
            }, serverBypassCache);
        }

        private void RemoveFinished()
        {
            // Matches are copied with ToList first, because removing from a Dictionary while
            // enumerating its Values throws.
            var finishedTournaments = tournaments.Values.Where(GY).ToList();
            foreach (var tournament in finishedTournaments)
            {
                tournaments.Remove(tournament.I);
            }
        }

        public bool CE() => TE() != null;

        public YMV TE()
        {
            // Returns the first tournament for which CY is false; when there are several, which
            // one that is depends on the dictionary's enumeration order.
            return tournaments.Values.FirstOrDefault(IsActive);
        }

        public bool GY(YMV a)
        {
            return playerData.BY() >= a.PV;
        }

        public bool CY(YMV a)
        {
            return playerData.BY() >= a.YV;
        }

        private bool TY(List<YMV> a, List<YMV> b)
        {
            return ComputeHash(a) == ComputeHash(b);
        }

        private uint ComputeHash(List<YMV> list)
        {
            GZV hash = new GZV(GZV.HashType.BV, false, false);
            foreach (var tournament in list)
            {
                hash.QV(string.Empty, tournament.VN(false));
            }
            return hash.SV();
        }

        public void WE(Action onResults)
        {
            // While a request is in flight or roomManager.AN is true, the timer does not advance.
            if (refreshing || roomManager.AN)
                return;

            refreshTimer += Time.unscaledDeltaTime;
            // Past 15 seconds the timer resets whether or not a request is sent. A request goes
            // out only when UE is true, and refreshing blocks overlapping requests until either
            // callback clears it.
            if (refreshTimer > 15f)
            {
                if (UE())
                {
                    if (HMV.AN) UnityEngine.Debug.Log("Requesting pending results from the server");
                    refreshing = true;
                    XY(delegate(bool refreshed)
                    {
                        refreshing = false;
                        if (refreshed)
                            GVN.I(onResults);
                    }, delegate
                    {
                        refreshing = false;
                    }, true, true);
                }
                refreshTimer = 0f;
            }
        }

        public bool UE()
        {
            return tournaments.Values.Any(IsAwaitingResults);
        }

        private void HandleMissingRoom()
        {
            playerData.AI();
        }

        private void OnDataReset(bool reset)
        {
            if (reset)
                ResetTournaments();
        }

        private static bool HasTime(UXV requirement)
        {
            return !UnityEngine.Mathf.Approximately(requirement.VV, 0f);
        }

        private static float GetTime(UXV requirement)
        {
            return requirement.VV;
        }

        private void OnNotification(Support.SGNotificationType notificationType)
        {
            if (Status == ILV.BV && notificationType == SGNotificationType.BV)
                XY(null, null, true, true);
        }

        private bool IsActive(YMV tournament)
        {
            return !CY(tournament);
        }

        private void OnPause(BLV.PauseLength pauseLength)
        {
            if (Status == ILV.BV)
            {
                XY(null, null, true, true);
            }
        }

        private bool IsAwaitingResults(YMV tournament)
        {
            // A tournament awaits results when CY is true and EV is false.
            return CY(tournament) && !tournament.EV;
        }

        private void OnJoined(List<YMV> received)
        {
            // Passing true clears JoiningTournament before the active room is looked up.
            OY(received, true);
            YMV activeRoom = TE();
            if (activeRoom == null)
                UnityEngine.Debug.LogError("Joined a tournament but could not find an active room");
            else
                HY(activeRoom);
        }
    }
}
