/*
 * Controls a creation screen: ZN binds the view ZO to services resolved in Start and shows it, and
 * AN hides it. JA first calls screens.XO.EA with true. It then asks the tournament service to
 * create a tournament from a string and the arena's Z, and logs analytics. The service's callback
 * list goes to screens.XO.IA with true.
 */
using System.Collections.Generic;
using Core;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class UWO : GWO {

        public HIO ZO;

        public override string UP { get { return "FriendlyTournamentCreation"; } }
        public override bool QP { get { return true; }}
        public override bool BP { get { return true; }}
        public override bool ON { get { return true; }}
        public override GameObject TP { get { return ZO.gameObject; } }
        public override LWO YN { get { return LWO.I; } }

        public override void ZN ()
        {
            ZO.QO (this, screens, userData, gameConfig, tournamentService, facebookLogin);
            ZO.gameObject.SetActive (true);
        }

        public override void AN ()
        {
            ZO.gameObject.SetActive (false);
        }

        private HWO screens;
        private MKO userData;
        private TJO gameConfig;
        private NMO tournamentService;
        private FacebookLoginHelper facebookLogin;

        [UsedImplicitly]
        private void Start ()
        {
            screens = JZY.CO<HWO> ();
            userData = JZY.CO<MKO> ();
            gameConfig = JZY.CO<TJO> ();
            tournamentService = JZY.CO<NMO> ();
            facebookLogin = JZY.CO<FacebookLoginHelper> ();
        }

        public void JA (WXO a, string b)
        {
            // EA(true) is called before the request, and OnTournamentCreated later passes true to
            // IA.
            screens.XO.EA (true);
            tournamentService.TP (b, a.Z, new System.Action<List<KXO>> (OnTournamentCreated));
            // Analytics are sent right after the request is issued, without waiting for the
            // callback.
            ZBO.JO (EventCategory.FriendlyTournaments, "CreatedTournament", a.Z);
            string r = "Create Friendly Tournament";
            Dictionary<string, object> e = new Dictionary<string, object> ();
            // The Arena value is the WXO object itself, while the event above uses its Z.
            e.Add ("Arena", a);
            ERO.RO (r, e);
        }

        private void OnTournamentCreated (List<KXO> a)
        {
            screens.XO.IA (a, true);
        }
    }
}
