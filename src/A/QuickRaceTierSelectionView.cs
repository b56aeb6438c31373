/*
 * Full-screen menu view for choosing a race tier. Start fetches the needed systems and subscribes
 * to the data-loaded and tutorial-completed events. The tutorial flag is handed to the screen on
 * the next open or close and then cleared. Play resolves the tier by name, together with the
 * selected vehicle and trail. It asks JoinRaceView whether the race can start, then opens the
 * shop, the energy refill view or the quick-race loading view depending on the answer.
 */
namespace A
{
    public sealed class QuickRaceTierSelectionView : AView
    {
        public QuickRaceTierSelectionScreen Screen;

        private GameSystem m_GameSystem;
        private DataSystem m_DataSystem;
        private CameraSystem m_CameraSystem;
        private RaceRecordSystem m_RaceRecordSystem;
        private EnergySystem m_EnergySystem;
        
        /// <summary>
        /// Set when DataSystem raises DataLoaded. Nothing in this view resets it.
        /// </summary>
        public bool HasDataLoaded;
        private bool m_ShopIsOpen = true;
        private bool m_TutorialJustCompleted;
        
        //============ Properties ============//
        
        public override string Name => "TierSelection";
        public override UnityEngine.GameObject Container => Screen.gameObject;

        public override bool IsFullscreen => true;
        public override bool ClosesOnHomeAction => true;
        public override bool RaycastBlocker => true;
        public override ViewCategory Category => ViewCategory.Menu;

        //============ Methods ============//

        public override void OpenAction()
        {
            UiAnalytics.RecordUiEvent(UiAnalytics.Category.Gameplay, "Career");

            // The screen receives the tutorial flag before it is cleared below, so it sees it on
            // exactly one open.
            Screen.Initialize(this, m_RaceRecordSystem, m_DataSystem, m_TutorialJustCompleted);
            Screen.gameObject.SetActive(true);
            
            m_CameraSystem.ResetCamera();
            m_ShopIsOpen = false;
            m_TutorialJustCompleted = false;
        }

        public override void CloseAction()
        {
            // Close also passes the flag before clearing it. This covers a tutorial completion
            // that arrives while the view is open.
            Screen.Deinitialize(m_TutorialJustCompleted);
            m_ShopIsOpen = false;
            m_TutorialJustCompleted = false;
        }

        public override void CloseActionCompleted()
        {
            Screen.gameObject.SetActive(false);            
        }
        
        //============ Private ============//

        // Called by Unity
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void Awake()
        {
        }

        // Called by Unity
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void Start()
        {
            m_GameSystem = SystemManager.GetSystem<GameSystem>();
            m_DataSystem = SystemManager.GetSystem<DataSystem>();
            m_CameraSystem = SystemManager.GetSystem<CameraSystem>();
            m_RaceRecordSystem = SystemManager.GetSystem<RaceRecordSystem>();
            m_EnergySystem = SystemManager.GetSystem<EnergySystem>();

            m_DataSystem.DataLoaded += OnDataLoaded;
            m_GameSystem.TutorialView.TutorialCompleted += OnTutorialCompleted;
        }

        public void Play(string tierName)
        {
            // The tier comes from config by name. The vehicle and trail come from the selection
            // views.
            var tier = m_DataSystem.Config.Tiers[tierName];
            var vehicle = m_GameSystem.VehicleSelectionView.Character;
            var trail = m_GameSystem.RacerSelectionView.SelectedTrail;

            var status = m_GameSystem.JoinRaceView.CanCommenceRace(tier, vehicle, trail);
            // A null status is treated as an active race already existing, and nothing is opened.
            if (status == null)
            {
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Cannot enter race, active race found!");
                }
                return;
            }
            // Funds are checked before energy, so a player short of both is sent to the currency
            // shop first.
            if (!status.HasEnoughFunds) 
            {
                m_GameSystem.OpenShopView(ShopView.ShopSection.Currency);
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Cannot enter race due to insufficient funds!");
                }
                return;
            }
            if (!status.HasEnoughEnergy)
            {
                m_GameSystem.OpenRefillEnergyView(m_DataSystem.Config.EnergyConfig, m_EnergySystem);
                if (GuardedDebug.IsEnabled)
                {
                    UnityEngine.Debug.LogWarning("Cannot enter race, out of energy!");
                }
                return;
            }
            
            // Reached only when a status exists and both funds and energy are sufficient.
            m_GameSystem.OpenQuickRaceLoadingView();
        }

        private void OnDataLoaded()
        {
            HasDataLoaded = true;
        }

        private void OnTutorialCompleted()
        {
            m_TutorialJustCompleted = true;
        }
    }
}
