using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Opens and closes the views, one at a time, and holds the scene parts that the views switch:
    /// input, race controller and loading screen.
    /// </summary>
    public sealed class GameSystem : MonoBehaviour
    {
        public Behaviour InputController;
        public RaceController RaceController;
        public GameObject LoadingScreen;
        public TutorialView TutorialView;
        public BER VehicleSelectionView;
        public RacerSelectionView RacerSelectionView;
        public JoinRaceView JoinRaceView;
        public ShopView ShopView;

        public event Action<AView> ViewOpened;

        public AView ActiveView { get; private set; }
        public bool HasActiveView => ActiveView != null;

        /// <summary>
        /// The modal dialog and the dialogue line last opened, with the action to run when the
        /// line is dismissed.
        /// </summary>
        public ModalDialog Dialog { get; private set; }
        public LocalizedText Dialogue { get; private set; }
        public Action DialogueClosed { get; private set; }

        /// <summary>
        /// The energy refill last asked for, and the rank count-up waiting for its taps.
        /// </summary>
        public EnergyConfig RefillConfig { get; private set; }
        public EnergySystem EnergyToRefill { get; private set; }
        public int SingleTapsRequired { get; private set; }
        public int RankTapsRequired { get; private set; }
        public Action CountUpReady { get; private set; }

        public void OpenView(AView view)
        {
            CloseView();
            ActiveView = view;
            view.NC();
            ViewOpened?.Invoke(view);
        }

        public void CloseView()
        {
            if (!HasActiveView)
            {
                return;
            }

            var view = ActiveView;
            ActiveView = null;
            view.VC();
        }

        public void ReturnToHome()
        {
            CloseView();
        }

        public void OpenShopView(ShopView.ShopSection section)
        {
            OpenView(ShopView);
            ShopView.OpenShopTab(section);
        }

        public void OpenRefillEnergyView(EnergyConfig config, EnergySystem energy)
        {
            RefillConfig = config;
            EnergyToRefill = energy;
        }

        /// <summary>
        /// The race loading view is the join-race view: it waits for the requested race and loads
        /// its arena.
        /// </summary>
        public void OpenQuickRaceLoadingView()
        {
            OpenView(JoinRaceView);
        }

        public void StartRankCountUp(int singleTapsRequired, int rankTapsRequired, Action onCountUpReady)
        {
            SingleTapsRequired = singleTapsRequired;
            RankTapsRequired = rankTapsRequired;
            CountUpReady = onCountUpReady;
        }

        public void SetLoadingScreenVisible(bool visible)
        {
            LoadingScreen.SetActive(visible);
        }

        public void OpenModalDialog(string name, LocalizedText title, LocalizedText message, DialogImage image,
            DialogType type, Action onClose, params ModalDialog.Button[] buttons)
        {
            Dialog = new ModalDialog(name, title, message, image, type, onClose, buttons);
        }

        public void OpenDialogueView(string name, LocalizedText text, bool withIcon, bool completable, Action onClose)
        {
            Dialogue = text;
            DialogueClosed = onClose;
        }
    }
}
