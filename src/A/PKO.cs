/*
 * Keeps the player's global tournaments in a dictionary keyed by id and shows them on the ZO view.
 * ZV either reuses this cache or asks tournamentService.BO for a fresh list. IA merges that list
 * in and posts a notification for qualifying unfinished tournaments, then EA redraws the view or
 * marks the list stale until the next ZN. While Status equals SWO.CO, Update polls WG, which
 * forces a refresh about every 15 seconds when KG finds a finished tournament with VO false.
 * Joining runs through SG, OnJoined and BA.
 */
namespace A
{
    using System;
    using System.Collections.Generic;
    using JetBrains.Annotations;
    using UnityEngine;
    using System.Linq;

    public sealed class PKO : GWO
    {
        /// <summary>Age, in ticks, after which the cached tournament list is fetched again from the server.</summary>
        private const double CacheDurationTicks = 1e8;

        public MIO ZO;

        /// <summary>Tournaments known to the player, by id.</summary>
        private Dictionary<string, KXO> tournaments = new Dictionary<string, KXO>();

        /// <summary>The tournament room the player is entering upon opening this instance of the screen.</summary>
        private string currentTournamentId;
        private HWO screenManager;
        private MKO viewService;
        private NMO player;
        private CQO tournamentService;

        /// <summary>Indicates whether global tournaments have been fetched yet or not.</summary>
        private bool tournamentsFetched;

        /// <summary>Cached value of whether the player was in a tournament the last time the list was refreshed.</summary>
        private bool wasInTournament;
 
        /// <summary>Whether the displayed list is outdated and should be redrawn on the next screen entry.</summary>
        private bool listStale;

        private ABO notifications;

        /// <summary>Seconds passed since pending results were last checked for.</summary>
        private float pendingResultsTimer;

        /// <summary>Whether the player is trying to submit results for the current tournament.</summary>
        private bool requestingPendingResults;

        /// <summary>UTC time, in ticks, the last time tournaments were fetched from the server.</summary>
        private double lastFetchTicks;

        /// <summary>Whether results are being submitted, during which the cached tournaments are used.</summary>
        private bool submittingResults;

        /// <summary>
        /// Backing field for JoiningTournament. EA(true) sets it, and IA with fromJoin true or CV
        /// clears it.
        /// </summary>
        private bool joiningTournament;

        public PKO()
        {
        }

        /// <summary>Raised with true when tournaments start loading from the server and with false when loading ends.</summary>
        public event Action<bool> JZ;

        public override string UP
        {
            get { return "GlobalTournamentList"; }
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

        public bool JoiningTournament
        {
            get { return joiningTournament; }
            private set { joiningTournament = value; }
        }

        /// <summary>Returns the player's active global tournament if it has already been fetched from the server yet.</summary>
        public KXO FA()
        {
            KXO tournament;

            // When no room was opened, or its id is not stored, WZY.Z is given a callback that
            // calls player.SN, and KXO.GO is returned in place of a lookup result.
            if (currentTournamentId == null || !tournaments.TryGetValue(currentTournamentId, out tournament))
            {
                WZY.Z(this, () => player.SN());

                return KXO.GO;
            }
            return tournament;
        }

        public bool UA
        {
            get { return DV(FA()); }
        }

        public bool GG
        {
            get { return tournamentsFetched; }
        }

        public override void ZN()
        {
            // ZV is called without force, so entering the screen reuses a list younger than 10
            // seconds.
            ZO.SO(this, viewService);

            ZV();

            ZO.gameObject.SetActive(true);

            // A redraw that EA skipped while the view was inactive is replayed here, but only once
            // data exists.
            if (listStale && tournamentsFetched)
            {
                ZO.LO(tournaments.Values.ToList());
                listStale = false;
            }

            if (!player.JN("GlobalTournaments"))
            {
                player.XN("GlobalTournaments");
            }

            // Restarting the timer puts the first pending-results check about 15 seconds after the
            // screen is entered.
            pendingResultsTimer = 0;
        }

        public override void AN()
        {
            ZO.gameObject.SetActive(false);
        }

        [UsedImplicitly]
        private void Start()
        {
            screenManager = JZY.CO<HWO>();
            viewService = JZY.CO<MKO>();
            player = JZY.CO<NMO>();
            tournamentService = JZY.CO<CQO>();
            notifications = JZY.CO<ABO>();
            player.IO += OnPlayerInitialized;
            screenManager.PO.AP += OnLoadingInterrupted;
            player.CY += ResetTournaments;
            notifications.ZO += OnNotificationReceived;
            JZY.CO<NWO>().KO += OnPaused;

            screenManager.GO.VZ += OnSubmittingResultsChanged;
        }

        private void OnPlayerInitialized(bool initialized)
        {
            if (initialized)
            {
                ResetTournaments();
                JYY.Z(JZ, false);
            }
        }

        private void OnLoadingInterrupted()
        {
            JYY.Z(JZ, false);
        }

        [ContextMenu("Simulate Conflict")]
        private void ResetTournaments()
        {
            // Zeroing lastFetchTicks and tournamentsFetched makes the next ZV go to the server
            // even when not forced, and the new dictionary drops every entry.
            lastFetchTicks = 0;
            tournamentsFetched = false;
            tournaments = new Dictionary<string, KXO>();

            EA(false);
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            if (Status == SWO.CO)
            {
                WG(null);
            }
        }

        public void QA()
        {
            screenManager.GY();
        }

        /// <summary>Requests to join a global tournament.</summary>
        public void SG()
        {
            // EA(true) marks the join as pending and redraws before the request goes out. OnJoined
            // later clears the flag through IA.
            EA(true);

            player.UP(OnJoined);

            ZBO.JO(EventCategory.GlobalTournaments, "Joined");
            ERO.RO("Join Global Tournament");
        }

        /// <summary>Opens the room of the given tournament.</summary>
        public void BA(KXO a)
        {
            currentTournamentId = a.Z;

            screenManager.WY(false);
        }

        /// <summary>
        /// This method never clears JoiningTournament. wasInTournament records RG at draw time, so
        /// ZV can detect a change in active status even when the list hash is unchanged.
        /// </summary>
        public void EA(bool joiningTournament = false)
        { 
            if (joiningTournament)
            { 
                JoiningTournament = true;
            }
           
            wasInTournament = RG();

            if (ZO.gameObject.activeInHierarchy)
            {
                ZO.LO(tournaments.Values.ToList());
            }
            else
            {
                listStale = true;
            }
        }

        /// <summary>Merges a new set of global tournament data with the previous set.</summary>
        public void IA(List<KXO> tournaments, bool fromJoin = false)
        {
            if (fromJoin)
            {
                JoiningTournament = false;
            }
            
            // Entries are upserted by id. Stored tournaments missing from the incoming list are
            // kept, which is why ZV removes expired ones before merging.
            foreach (KXO tournament in tournaments)
            {
                // Only unfinished tournaments can notify, when either helper below qualifies them,
                // and each qualifying tournament posts one notification.
                if (!DV(tournament))
                {
                    if (BestEntryIsOwn(tournament) || !AllEntriesAhead(tournament))
                    {
                        notifications.NO(ABO.EventType.I, new TUO("dialog.notifications.message.tournaments"), "GlobalTournaments", DialogImage.I);
                    }
                }

                this.tournaments[tournament.Z] = tournament;
            }

            EA();
        }

        public void CV()
        {
            JoiningTournament = false;
        }

        private static bool BestEntryIsOwn(KXO tournament)
        {
            // Drops entries whose OO is about zero, sorts the rest by ascending OO and returns GO
            // of the first, the smallest. With OO values 0, 42.1 and 39.5, the entry at 39.5
            // decides. With no nonzero entry the result is false.
            VXO lastEntry = tournament.DO.Where(entry => !Mathf.Approximately(entry.OO, 0f)).OrderBy(entry => entry.OO).FirstOrDefault();

            return lastEntry != null && lastEntry.GO;
        }

        private static bool AllEntriesAhead(KXO tournament)
        {
            // When QO is false the result is true. Otherwise it is true only if every entry has HO
            // set and an OO no greater than OwnTime. With OwnTime 40, entries at 38 and 40 give
            // true, and adding one at 41 gives false. An empty entry list gives true.
            if (!tournament.QO)
            {
                return true;
            }

            var owntime = tournament.OwnTime;

            bool achievedRoomRanking = tournament.DO.Exists(entry => !entry.HO || entry.OO > owntime);

            return !achievedRoomRanking;
        }

        /// <summary>Updates the player's tournament with the latest from the server.</summary>
        public void ZV(Action<bool> callback = null, Action fail = null, bool force = false)
        {
            var requestTimeTicks = DateTime.UtcNow.Ticks;

            // && binds tighter than ||, so once a list exists the cache is used when the request
            // is unforced and younger than CacheDurationTicks. It is also used whenever results
            // are being submitted, even on a forced request. Before the first fetch the server is
            // always asked.
            if (tournamentsFetched && (!force && requestTimeTicks - lastFetchTicks < CacheDurationTicks || submittingResults))
            {
                if (submittingResults)
                {
                    if (TXO.ZY)
                    {
                        Debug.Log("Using previous global tournaments because submitting results");
                    }
                }
                else if (TXO.ZY)
                {
                    Debug.Log("Using previous global tournaments due to cache");
                }
               
                // The cached path still redraws the view and hands false with the callback to
                // JYY.Z, the same value as an unchanged server list.
                EA();

                JYY.Z(callback, false);

                return;
            }

            // JZ is raised with true here, and the success and failure actions each raise it with
            // false.
            JYY.Z(JZ, true);

            // XO receives true only until the first successful fetch.
            ZO.XO(!tournamentsFetched);

            tournamentService.BO(list =>
            {
                JYY.Z(JZ, false);

                lastFetchTicks = DateTime.UtcNow.Ticks;

                // A list counts as new on the first fetch, when its hash differs from the stored
                // values, or when the active status recorded by the last EA differs from the
                // current one.
                if (!tournamentsFetched || !HaveSameContent(tournaments.Values.ToList(), list) || wasInTournament != RG())
                {
                    if (TXO.ZY)
                    {
                        Debug.Log("Tournaments refreshed!");
                    }

                    RemoveExpiredTournaments();

                    IA(list);

                    JYY.Z(callback, true);
                }
                else
                {
                    if (TXO.ZY)
                    {
                        Debug.Log("Same data, nothing to refresh!");
                    }

                    // lastFetchTicks was still renewed above, so even an unchanged list restarts
                    // the cache window.
                    JYY.Z(callback, false);
                }

                // tournamentsFetched is set only after the callback has been handed to JYY.Z.
                if (!tournamentsFetched)
                {
                    tournamentsFetched = true;
                    ZO.XO(false);
                }
            },
            () =>
            {
                JYY.Z(JZ, false);

                Debug.LogWarning("Failed to refresh global tournaments.");

                JYY.Z(fail);
            });
        }

        private void RemoveExpiredTournaments()
        {
            // Keys are collected into a separate list first, because removing from a Dictionary
            // while enumerating it throws InvalidOperationException.
            List<string> keysToRemove = tournaments.Values.Where(t => VV(t)).Select(t => t.Z).ToList();

            foreach (string key in keysToRemove)
            {
                tournaments.Remove(key);
            }
        }

        /// <summary>Returns whether the player is currently in a tournament.</summary>
        public bool RG()
        {
             return HG() != null;
        }

        /// <summary>Returns the active tournament encounter the player is in, if any.</summary>
        public KXO HG()
        {
            // Active means not finished by DV. Dictionary enumeration order is not defined, so
            // with several unfinished tournaments any one of them may be returned.
            return tournaments.Values.FirstOrDefault(IsActive);
        }

        public bool VV(KXO tournament)
        {
            // Expired once player.NA() reaches AO; equality counts as expired.
            return player.NA() >= tournament.AO;
        }

        public bool DV(KXO tournament)
        {
            // Finished once player.NA() reaches NO; equality counts as finished. IsActive is the
            // negation of this test.
            return player.NA() >= tournament.NO;
        }

        private bool HaveSameContent(List<KXO> prev, List<KXO> parsed)
        {
            return ComputeHash(prev) == ComputeHash(parsed);
        }

        private uint ComputeHash(List<KXO> tournaments)
        {
            var hasher = new VTO(VTO.HashType.CO, false, false);

            foreach (KXO tournament in tournaments)
            {
                // Each tournament adds its CY(false) string under an empty key, and the uint from
                // RO is the result.
                hasher.SO(string.Empty, tournament.CY(false));
            }

            return hasher.RO();
        }

        /// <summary>Updates the player's tournament with the latest from the server whenever the current tournament is complete and pending result submission.</summary>
        public void WG(Action callback)
        {
            // The timer does not advance while a pending-results request is still out or while
            // screenManager.PY is true.
            if (requestingPendingResults || screenManager.PY)
            {
                return;
            }

            // unscaledDeltaTime ignores Time.timeScale, so slowing or stopping game time does not
            // stop the timer.
            pendingResultsTimer += Time.unscaledDeltaTime;

            // Each check past 15 seconds resets the timer, whether or not a request is made.
            if (pendingResultsTimer > 15)
            {
                if (KG())
                {
                    if (TXO.ZY)
                    {
                        Debug.Log("Requesting pending results from the server");
                    }

                    requestingPendingResults = true;

                    // The success and failure actions both clear requestingPendingResults, so
                    // polling resumes either way. callback runs only when the list changed.
                    ZV(refreshed =>
                    {
                        requestingPendingResults = false;

                        if (refreshed)
                        {
                            JYY.Z(callback);
                        }
                    }, () => requestingPendingResults = false, true);
                }

                pendingResultsTimer = 0;
            }
        }

        public bool KG()
        {
            // An empty store gives false.
            return tournaments.Values.Any(t => DV(t) && !t.VO);
        }

        public void LV(List<KXO> tournaments)
        {
            // Stamping the fetch time starts a fresh cache window for a list obtained outside ZV.
            lastFetchTicks = DateTime.UtcNow.Ticks;

            IA(tournaments);
        }

        private void OnNotificationReceived(Support.SGNotificationType type)
        {
            // Only type CO notifications force a refresh, and only while Status equals SWO.CO.
            if (Status == SWO.CO && type == Support.SGNotificationType.CO)
            {
                ZV(force: true);
            }
        }

        /// <summary>Refreshes the tournaments after the game was paused while this screen is active.</summary>
        private void OnPaused(NWO.PauseLength length)
        {
            if (Status == SWO.CO)
            {
                // Forced, so the refresh skips the cache age check but not the submitting-results
                // check.
                ZV(force: true);
            }
        }

        private void OnJoined(List<KXO> tournaments)
        {
            IA(tournaments, true);

            // After the join result is merged, the first unfinished tournament is treated as the
            // joined room. If there is none, TXO.XY is called and no room opens.
            KXO currentTournament = HG();

            if (currentTournament == null)
            {
                TXO.XY("Joined a tournament but could not find an active room");
                return;
            }

            BA(currentTournament);
        }

        private void OnSubmittingResultsChanged(bool submitting)
        {
            // While this flag is true, ZV serves the cached list even on forced requests.
            submittingResults = submitting;
        }

        private bool IsActive(KXO tournament)
        {
            return !DV(tournament);
        }
    }
}
