/*
 * Drives the tier selection screen. Start resolves managers and subscribes to config updates,
 * which set BD, and to refresh requests, which set needsRefresh. DB and VB pass needsRefresh to
 * the SLD view and then clear it. XW checks whether the chosen zone can be entered and then either
 * opens the shop, opens the energy prompt or calls screenManager.ON.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class XZD : GID
    {
        public SLD ND;
        
        public override string PV {
            get {
                return "TierSelection";
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }

        public override bool CV {
            get {
                return true;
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
                return LID.Z;
            }
        }

        public override void DB()
        {
            // needsRefresh is passed before it is cleared, so a refresh requested while the screen
            // was away is applied on the next DB or VB.
            ND.FN(this, dataManager, configManager, needsRefresh);
            ND.gameObject.SetActive(true);   
            sessionTracker.GD();
            isFirstShow = false;
            needsRefresh = false;
        }

        public override void VB()
        {
            ND.NN(needsRefresh);
            isFirstShow = false;
            needsRefresh = false;
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        FZD screenManager;
        GUD configManager;
        USD dataManager;
        PSD sessionTracker;
        FSD energyManager;

        public bool BD;
        bool needsRefresh;
        bool isFirstShow = true;

        [UsedImplicitly]
        void Awake()
        {
        }

        [UsedImplicitly]
        void Start()
        {
            screenManager = QFN.FD<FZD>();

            configManager = QFN.FD<GUD>();
            sessionTracker = QFN.FD<PSD>();
            dataManager = QFN.FD<USD>();
            energyManager = QFN.FD<FSD>();

            configManager.VD += OnConfigUpdated;
            screenManager.XD.ZV += OnRefreshRequested;
        }

        /// <summary>
        /// Tries to load a race based on the given zone name.
        /// </summary>
        public void XW(string zoneName)
        {
            // The tier data comes from the config by zone name, and screenManager.YD.NA pairs it
            // with the selected wager to decide whether entry is possible.
            var selectedTierData = configManager.FD.ED[zoneName];

            var selectedWager = screenManager.WD.WB;


            var entry = screenManager.YD.NA(selectedTierData, selectedWager);

            // A null entry ends the attempt with only an optional warning, shown when PRD.VN is
            // set.
            if (entry == null)
            {
                if (PRD.VN)
                {
                    Debug.LogWarning("Cannot enter race, active race found!");
                }

                return;
            }

            // cash check
            if (entry.I == false)
            {
                screenManager.OV(IZD.ShopSection.I);

                if (PRD.VN)
                {
                    Debug.LogWarning("Cannot enter race due to insufficient funds!");
                }

                return;
            }

            // consumable check
            if (entry.Z == false)
            {
                // The energy prompt gets the config's YD value and the FSD manager.
                screenManager.FV(configManager.FD.YD, energyManager);

                if (PRD.VN)
                {
                    Debug.LogWarning("Cannot enter race, out of energy!");
                }

                return;
            }

            // can race
            screenManager.ON();
        }

        void OnConfigUpdated()
        {
            BD = true;
        }

        void OnRefreshRequested()
        {
            needsRefresh = true;
        }
    }
}
