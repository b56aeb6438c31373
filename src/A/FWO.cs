/*
 * Drives one screen of the friendly tournament flow. Start resolves shared services through JZY.CO
 * and subscribes to notification, overlay and pause events. ZN binds the view ZO to those services
 * and shows it, while AN hides it and stops coroutines. GA compares the rematch cost from get_AA
 * with tournamentService.get_JY() and either opens a shop section or runs SA. SA loads the
 * selected tournament's arena scene while joining it, waits for both, then finishes race setup and
 * logs analytics. The isStartingRace flag, set by SA, blocks DA and is exposed inverted through
 * EP.
 */
using System.Collections;
using System.Collections.Generic;
using Core;
using JetBrains.Annotations;
using Support;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A {

    public sealed class FWO : GWO {

        public KIO ZO;

        public override string UP { get { return "FriendlyTournamentRoom"; } }
        public override bool QP { get { return true; }}
        public override bool BP { get { return true; }}
        public override bool ON { get { return true; }}
        public override GameObject TP { get { return ZO.gameObject; } }
        public override LWO YN { get { return LWO.I; } }
        /// <summary>
        /// isStartingRace is cleared only in ZN, so once SA sets it, EP stays false until the
        /// screen is shown again.
        /// </summary>
        public override bool EP { get { return !isStartingRace; }}

        /// <summary>
        /// Gets the rematch cost: gameConfig.CO.TO.YO when the selected tournament's get_OY() is
        /// true, otherwise 0. GA compares this value with get_JY(), and SA treats 0 as a first
        /// start and any positive value as a rematch.
        /// </summary>
        public int get_AA ()
        {
            KXO a = screens.XO.FA ();
            int b;
            if (a.get_OY ()) {
                b = gameConfig.CO.TO.YO;
            } else {
                b = 0;
            }
            return b;
        }

        public override void ZN ()
        {
            // Binds the view on every show, so the services resolved in Start must already be set
            // before the first ZN.
            ZO.NY (this, userData, screens, gameConfig, tournamentService, facebookLogin);
            ZO.gameObject.SetActive (true);
            // Clearing the flag here re-enables DA and EP after an earlier race start.
            isStartingRace = false;
        }

        public override void AN ()
        {
            ZO.gameObject.SetActive (false);
            // Stopping coroutines ends any SA still waiting, so RO, which SA switches on during
            // the wait, is switched off here instead.
            StopAllCoroutines ();
            ZO.RO.SetActive (false);
        }

        private HWO screens;
        private NMO tournamentService;
        private MKO userData;
        private TJO gameConfig;
        private SMO raceSetup;
        private AsyncOperation sceneLoading;
        private FacebookLoginHelper facebookLogin;
        private ABO notifications;
        /// <summary>
        /// Set by SA once the join request has gone out; it guards DA and drives EP.
        /// </summary>
        private bool isStartingRace;

        [UsedImplicitly]
        private void Start ()
        {
            screens = JZY.CO<HWO> ();
            tournamentService = JZY.CO<NMO> ();
            gameConfig = JZY.CO<TJO> ();
            userData = JZY.CO<MKO> ();
            raceSetup = JZY.CO<SMO> ();
            facebookLogin = JZY.CO<FacebookLoginHelper> ();
            notifications = JZY.CO<ABO> ();
            notifications.add_ZO (new System.Action<SGNotificationType> (OnNotification));
            screens.PO.add_AP (new System.Action (HideOverlay));
            JZY.CO<NWO> ().add_KO (new System.Action<NWO.PauseLength> (OnPause));
        }

        private void RefreshTournaments ()
        {
            // LA is passed as the callback, so the view is reset and WO hidden when XO's ZV
            // invokes it.
            screens.XO.ZV (new System.Action (LA), true);
        }

        public void DA ()
        {
            // Requests are ignored while a race start is in progress.
            if (isStartingRace) {
                return;
            }
            screens.SY ();
        }

        public void GA ()
        {
            // When the cost exceeds get_JY(), the shop section opens instead of a race. For
            // example, a cost of 5 against a value of 3 opens the shop, while a cost of 0 only
            // does so if get_JY() is negative.
            if (get_AA () > tournamentService.get_JY ()) {
                screens.EZ (WKO.ShopSection.I);
                return;
            }
            StartCoroutine (SA ());
        }

        public IEnumerator SA ()
        {
            KXO tournament = screens.XO.FA ();
            // Stops at once when the selected tournament's get_EO() is false, before anything is
            // loaded or flagged.
            if (!tournament.get_EO ()) {
                yield break;
            }
            string arena = tournament.CO.Z;
            // The scene load starts before the join request, so both proceed at the same time.
            sceneLoading = SceneManager.LoadSceneAsync (arena);
            SJO player = screens.AO.get_DN ();
            JXO vehicle = screens.VO.get_ZL ();
            int rematchCost = get_AA ();
            // The cost is stored in race setup and passed to YO before joining, so both hold it by
            // the time the wait ends.
            raceSetup.set_WO (rematchCost);
            screens.YO.TO (rematchCost);
            ZO.RO.SetActive (true);
            bool joined = false;
            // The lambda only flips the local flag; the loop below is what notices the join.
            tournamentService.QP (tournament, player, vehicle, new System.Action (() => joined = true));
            isStartingRace = true;
            // Polls once per frame until both the scene has loaded and the join callback has
            // fired, in either order.
            while (!sceneLoading.isDone || !joined) {
                yield return null;
            }
            raceSetup.IO ();
            ZO.RO.SetActive (false);
            screens.TY (false);
            // A cost of zero is logged as a first start; anything else is logged as a rematch from
            // the room view.
            if (rematchCost == 0) {
                ZBO.JO (EventCategory.FriendlyTournaments, "RaceStart");
            } else {
                ZBO.JO (EventCategory.FriendlyTournaments, "RaceRematch", "RoomView");
            }
            string y = "Friendly Tournament";
            Dictionary<string, object> e = new Dictionary<string, object> ();
            // Restart is true for any positive cost.
            e.Add ("Restart", rematchCost > 0);
            e.Add ("Arena", arena);
            ERO.PO (y, e);
        }

        public void LA ()
        {
            // Runs AY on the view and hides WO, the same object that RA shows and HideOverlay
            // hides.
            ZO.AY ();
            ZO.WO.SetActive (false);
        }

        public void RA ()
        {
            ZO.WO.SetActive (true);
        }

        private void OnNotification (SGNotificationType a)
        {
            // Refreshes only when Status is SWO.CO and the notification is the enum's default
            // value.
            if (Status == SWO.CO && a == default (SGNotificationType)) {
                RefreshTournaments ();
            }
        }

        private void HideOverlay ()
        {
            ZO.WO.SetActive (false);
        }

        private void OnPause (NWO.PauseLength a)
        {
            // Any pause length triggers a refresh, but only while Status equals SWO.CO.
            if (Status == SWO.CO) {
                RefreshTournaments ();
            }
        }
    }
}
