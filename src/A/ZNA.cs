/*
 * Shows three mode buttons and keeps the two gated ones in step with the player's level, the
 * Facebook login state and the global tournament data. WA injects the dependencies once and
 * subscribes OnGlobalStateChanged to BV. CA and JA read those fields, so WA has to run before the
 * first OnEnable. OnEnable wires the three buttons to menu calls and refreshes both panels, and
 * each click also plays the tap sound.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class ZNA : MonoBehaviour
    {
        public Button WR;
        public Button JR;
        public Button OR;

        public ACA GR;
        public ACA UR;

        public Image MR;
        public Image DR;
        public Image IR;
        public Image QR;

        public GameObject ER;
        public GameObject TR;
        public GameObject PR;
        public GameObject BR;
        public GameObject YR;

        public ACA XR;

        public GameObject ZR;
        public GameObject SR;
        public GameObject HR;
        public GameObject KR;
        public GameObject LR;

        public ACA NA;

        public Material RA;
        public Material AA;

        private MTR menu;
        private FTR sound;
        private SPR config;
        private OHR player;
        private FacebookLoginHelper facebook;
        private TER services;

        private bool initialized;

        [UsedImplicitly]
        private void Start()
        {
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            WR.onClick.AddListener(OnMainButtonClicked);
            JR.onClick.AddListener(OnFriendlyButtonClicked);
            OR.onClick.AddListener(OnGlobalButtonClicked);

            CA();
            JA();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            // RemoveAllListeners clears every listener on these buttons, including any added
            // elsewhere.
            WR.onClick.RemoveAllListeners();
            JR.onClick.RemoveAllListeners();
            OR.onClick.RemoveAllListeners();
        }

        public void WA(MTR menu, FTR sound, SPR config, OHR player, FacebookLoginHelper facebook, TER services)
        {
            // Later calls return at once, so any new dependencies passed then are ignored and BV
            // is subscribed only once.
            if (initialized)
            {
                return;
            }

            this.menu = menu;
            this.sound = sound;
            this.config = config;
            this.player = player;
            this.facebook = facebook;
            this.services = services;

            this.services.ReceivedInvitationRoomPrefab.BV += OnGlobalStateChanged;

            initialized = true;
        }

        public void CA()
        {
            var requiredLevel = config.NR.ZR.I;
            var unlocked = player.XA >= requiredLevel;
            // Both Initializing and LoggingIn count as logging in; during either, JR stays
            // non-interactable and TR is shown.
            var loggingIn = facebook.CurrentState == FacebookLoginHelper.State.Initializing || facebook.CurrentState == FacebookLoginHelper.State.LoggingIn;

            this.JR.interactable = unlocked && !loggingIn;

            TR.SetActive(loggingIn);

            var activeCount = services.ReboundPromoPrefab.KY();

            // The count badge appears only when logged in with at least one active entry, though
            // its text is set either way.
            this.GR.gameObject.SetActive(facebook.CurrentState == FacebookLoginHelper.State.LoggedIn && activeCount > 0);
            this.GR.JA("friendlytournaments.active", activeCount);

            // Unlocking swaps which child objects show and which material DR and MR use. With a
            // required level of 5 and an XA of 4, YR and PR show and both images get AA.
            ER.SetActive(unlocked);
            BR.SetActive(unlocked);
            YR.SetActive(!unlocked);
            PR.SetActive(!unlocked);

            XR.JA("tierselection.requiredlevel.label", requiredLevel);

            DR.material = (unlocked ? RA : AA);
            MR.material = (unlocked ? RA : AA);
        }

        public void JA()
        {
            var requiredLevel = config.NR.SR.I;
            // The global button uses its own level from config.NR.SR.I, checked the same way.
            var unlocked = player.XA >= requiredLevel;
            
            OR.interactable = unlocked;

            // With no DU entry the position label is hidden; otherwise it shows OwnPosition.
            var ownEntry = services.ReceivedInvitationRoomPrefab.DU();

            if (ownEntry != null)
            {
                UR.gameObject.SetActive(true);
                UR.JA("globaltournaments.position", ownEntry.OwnPosition.CA());
            }
            else
            {
                UR.gameObject.SetActive(false);
            }

            ZR.SetActive(unlocked);
            KR.SetActive(unlocked);
            LR.SetActive(!unlocked);
            HR.SetActive(!unlocked);

            NA.JA("tierselection.requiredlevel.label", requiredLevel);

            QR.material = (unlocked ? RA : AA);
            IR.material = (unlocked ? RA : AA);
        }

        private void OnMainButtonClicked()
        {
            menu.JM();
            sound.BR(SoundType.Tap);
        }

        private void OnFriendlyButtonClicked()
        {
            menu.OM();
            sound.BR(SoundType.Tap);
        }

        private void OnGlobalButtonClicked()
        {
            menu.GM();
            sound.BR(SoundType.Tap);
        }

        private void OnGlobalStateChanged(bool active)
        {
            // SR follows the flag that BV passes.
            SR.SetActive(active);
        }
    }
}
