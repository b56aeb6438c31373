/*
 * Keeps a dictionary of KXO tournaments keyed by their Z id, plus a selected id, and feeds the
 * values to the view ZO. ZV reloads through the CQO loader unless the last load was under ten
 * seconds ago. On each changed result it drops entries that VV reports as outgrown, merges the new
 * list through IA, and redraws via EA. EA defers the redraw to the next ZN when the view is
 * inactive. Reset events from the tournament service clear the dictionary, and notifications or
 * pauses force a reload while Status is SWO.CO.
 */
using System.Collections.Generic;
using System.Linq;
using Core;
using JetBrains.Annotations;
using Support;
using UnityEngine;

namespace A {

    public sealed class QWO : GWO {

        public XIO ZO;

        /// <summary>
        /// Read by FA and set only in BA.
        /// </summary>
        private string selectedTournamentId;
        /// <summary>
        /// IA overwrites entries by Z, so a repeated id keeps the newest entry; ResetTournaments
        /// replaces the whole dictionary.
        /// </summary>
        private Dictionary<string, KXO> tournaments = new Dictionary<string, KXO> ();

        public override string UP { get { return "FriendlyTournamentSelection"; } }
        public override bool QP { get { return true; }}
        public override bool BP { get { return true; }}
        public override bool ON { get { return true; }}
        public override GameObject TP { get { return ZO.gameObject; } }
        public override LWO YN { get { return LWO.I; } }

        public KXO FA ()
        {
            KXO a;
            // BA must set the id first, because Dictionary.TryGetValue throws
            // ArgumentNullException on a null key.
            if (!tournaments.TryGetValue (selectedTournamentId, out a)) {
                // When the id is absent, OnMissingSelection is handed to WZY.Z and the KXO.GO
                // value is returned in place of a tournament.
                WZY.Z (this, new System.Action (OnMissingSelection));
                return KXO.GO;
            }
            return a;
        }

        public bool get_UA ()
        {
            // True when NA() from the tournament service reaches the selected tournament's NO
            // value.
            return DV (FA ());
        }

        public override void ZN ()
        {
            ZO.SO (this, userData);
            // Each show asks for a possibly cached refresh with no callback.
            ZV (null);
            ZO.gameObject.SetActive (true);
            // Pushes a list that EA held back while the view was inactive, but only once the first
            // load has completed.
            if (needsListRefresh && hasLoaded) {
                ZO.LO (System.Linq.Enumerable.ToList (tournaments.Values));
                needsListRefresh = false;
            }
            // For each of the two keys, XN is called only when JN reports false for it.
            if (!tournamentService.JN ("FriendlyTournaments")) {
                tournamentService.XN ("FriendlyTournaments");
            }
            if (!tournamentService.JN ("FriendlyTournaments2")) {
                tournamentService.XN ("FriendlyTournaments2");
            }
        }

        public override void AN ()
        {
            ZO.gameObject.SetActive (false);
        }

        private HWO screens;
        private MKO userData;
        private NMO tournamentService;
        private CQO tournamentLoader;
        private bool hasLoaded;
        /// <summary>
        /// Holds the result of HasLockedActiveTournament from the last EA. ZV compares against it
        /// to catch lock changes even when the content hash is unchanged.
        /// </summary>
        private bool hasLockedActiveTournament;
        private bool needsListRefresh;
        private ABO notifications;
        /// <summary>
        /// UTC ticks of the last load result; zero after a reset.
        /// </summary>
        private double lastRefreshTicks;
        private bool creatingRoom;

        public bool CreatingRoom { get { return creatingRoom; } private set { creatingRoom = value; } }

        [UsedImplicitly]
        private void Start ()
        {
            screens = JZY.CO<HWO> ();
            userData = JZY.CO<MKO> ();
            tournamentService = JZY.CO<NMO> ();
            tournamentLoader = JZY.CO<CQO> ();
            notifications = JZY.CO<ABO> ();
            tournamentService.add_IO (new System.Action<bool> (OnResetRequested));
            tournamentService.add_CY (new System.Action (ResetTournaments));
            notifications.add_ZO (new System.Action<SGNotificationType> (OnNotification));
            JZY.CO<NWO> ().add_KO (new System.Action<NWO.PauseLength> (OnPause));
        }

        private void ResetTournaments ()
        {
            // Clearing the load state makes the next ZV go to the loader and pass true to ZO.JO.
            lastRefreshTicks = 0;
            hasLoaded = false;
            tournaments = new Dictionary<string, KXO> ();
            EA ();
        }

        public void QA ()
        {
            screens.GY ();
        }

        public void MA ()
        {
            screens.LY ();
        }

        public void BA (KXO a)
        {
            selectedTournamentId = a.Z;
            screens.RY ();
        }

        public void EA (bool a = false)
        {
            if (a) {
                CreatingRoom = true;
            }
            // The lock state is recomputed on every call, whether the redraw happens now or is
            // deferred.
            hasLockedActiveTournament = HasLockedActiveTournament ();
            if (ZO.gameObject.activeInHierarchy) {
                ZO.LO (System.Linq.Enumerable.ToList (tournaments.Values));
            } else {
                needsListRefresh = true;
            }
        }

        public void IA (List<KXO> a, bool b = false)
        {
            if (b) {
                CreatingRoom = false;
            }
            // Each incoming entry is checked against the stored one before being overwritten, and
            // stored entries missing from the list are kept.
            foreach (KXO kxo in a) {
                NotifyIfRewardReached (kxo);
                tournaments [kxo.Z] = kxo;
            }
            EA ();
        }

        public void CV ()
        {
            CreatingRoom = false;
        }

        private void NotifyIfRewardReached (KXO a)
        {
            KXO b;
            // Notifies only on the transition: the id must already be stored, its old version must
            // not have reached the first reward, and the new one must have. Ids seen for the first
            // time never notify.
            if (tournaments.TryGetValue (a.Z, out b) && !IsFirstRewardReached (b) && IsFirstRewardReached (a)) {
                notifications.NO (ABO.EventType.I, new TUO ("dialog.notifications.message.tournaments"), "FriendlyTournaments", DialogImage.I);
            }
        }

        private static bool IsFirstRewardReached (KXO a)
        {
            // The first reward is the one with the smallest OO not approximately zero. For OO
            // values 0, 50 and 20 it picks the one at 20, and that reward's GO decides the result.
            VXO reward = System.Linq.Enumerable.FirstOrDefault (System.Linq.Enumerable.OrderBy (System.Linq.Enumerable.Where (a.DO, new System.Func<VXO, bool> (HasThreshold)), new System.Func<VXO, float> (GetThreshold)));
            return reward != null && reward.GO;
        }

        /// <summary>
        /// JYY.Z receives a on the cached path and after a changed load, but not when the loaded
        /// data matches or the load fails. b skips the cache and is also passed to the loader.
        /// </summary>
        public void ZV (System.Action a = null, bool b = false)
        {
            long c = System.DateTime.UtcNow.Ticks;
            // 1e+008 ticks of 100 ns is ten seconds. For example, a call made 4 seconds after a
            // completed load, with b false, redraws from the cache.
            if (hasLoaded && !b && c - lastRefreshTicks < 1e+008) {
                if (TXO.get_ZY ()) {
                    UnityEngine.Debug.Log ("Using previous friendly tournaments");
                }
                EA ();
                JYY.Z (a);
                return;
            }
            ZO.JO (!hasLoaded);
            tournamentLoader.MO (delegate (List<KXO> e) {
                lastRefreshTicks = System.DateTime.UtcNow.Ticks;
                // The result is applied on the first load, when the content hash differs, or when
                // the locked-active state no longer matches the value cached at the last EA.
                if (!hasLoaded || !HaveSameContent (System.Linq.Enumerable.ToList (tournaments.Values), e) || hasLockedActiveTournament != HasLockedActiveTournament ()) {
                    if (TXO.get_ZY ()) {
                        UnityEngine.Debug.Log ("Tournaments refreshed!");
                    }
                    RemoveOutgrownTournaments ();
                    IA (e);
                    JYY.Z (a);
                } else if (TXO.get_ZY ()) {
                    UnityEngine.Debug.Log ("Same data, nothing to refresh!");
                }
                // Runs once, after the first result has been applied, ending the loading state
                // that ZO.JO started.
                if (!hasLoaded) {
                    hasLoaded = true;
                    ZO.JO (false);
                }
            }, delegate {
                // On failure hasLoaded and lastRefreshTicks keep their values, and JO is not
                // called again.
                UnityEngine.Debug.LogWarning ("Failed to refresh friendly tournaments.");
            }, b);
        }

        private void RemoveOutgrownTournaments ()
        {
            // The matches are copied into a list first, because the dictionary cannot be modified
            // while it is being enumerated.
            List<KXO> a = System.Linq.Enumerable.ToList (System.Linq.Enumerable.Where (tournaments.Values, new System.Func<KXO, bool> (VV)));
            foreach (KXO tournament in a) {
                // Runs before the merge, so an outgrown entry that is still in the loaded list is
                // added back by IA.
                tournaments.Remove (tournament.Z);
            }
        }

        public int NV ()
        {
            // Counts stored tournaments that DV reports as not yet reached.
            List<KXO> a = System.Linq.Enumerable.ToList (System.Linq.Enumerable.Where (tournaments.Values, new System.Func<KXO, bool> (IsLocked)));
            return a.Count;
        }

        private bool HasLockedActiveTournament ()
        {
            return tournaments.Values.Any (IsLockedActive);
        }

        public bool VV (KXO a)
        {
            // True once NA() is at least the tournament's AO; with NA 12 and AO 10, the entry
            // counts as outgrown.
            return tournamentService.NA () >= a.AO;
        }

        public bool DV (KXO a)
        {
            // The same comparison against NO, used by the locked checks and get_UA.
            return tournamentService.NA () >= a.NO;
        }

        private bool HaveSameContent (List<KXO> a, List<KXO> b)
        {
            // Equality is decided only by the VTO hash, so two lists count as equal when their
            // hashes match.
            return ComputeHash (a) == ComputeHash (b);
        }

        private uint ComputeHash (List<KXO> list)
        {
            VTO hash = new VTO (VTO.HashType.CO, false, false);
            foreach (KXO a in list) {
                hash.SO (string.Empty, a.CY (false));
            }
            return hash.RO ();
        }

        public void LV (List<KXO> a)
        {
            // Merges a list without touching CreatingRoom.
            IA (a, false);
        }

        private void OnMissingSelection ()
        {
            tournamentService.SN ();
        }

        private void OnResetRequested (bool a)
        {
            // Only a true argument resets the cache.
            if (a) {
                ResetTournaments ();
            }
        }

        private void OnNotification (SGNotificationType a)
        {
            // While Status is SWO.CO, forces a reload for SGNotificationType.I or the enum's
            // default value.
            if (Status == SWO.CO && (a == SGNotificationType.I || a == default (SGNotificationType))) {
                ZV (null, true);
            }
        }

        private void OnPause (NWO.PauseLength a)
        {
            if (Status == SWO.CO) {
                ZV (null, true);
            }
        }

        private static bool HasThreshold (VXO a)
        {
            // Rewards whose OO is approximately zero are excluded before ordering.
            return !UnityEngine.Mathf.Approximately (a.OO, 0f);
        }

        private static float GetThreshold (VXO a)
        {
            return a.OO;
        }

        private bool IsLocked (KXO a)
        {
            return !DV (a);
        }

        private bool IsLockedActive (KXO a)
        {
            return a.I && !DV (a);
        }
    }
}
