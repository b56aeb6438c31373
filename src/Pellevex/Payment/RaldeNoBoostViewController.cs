/*
 * Runs a popup that shows whether a timed boost is running and lets the player start it.
 * Initialize stores the purchasable and options, then forces a first state change so the labels
 * are filled. After that, Update polls the purchasable every frame and picks a state. ChangeState
 * rewrites the text only when the state actually differs. Update reads boostPurchasable with no
 * null check, so Initialize must run before the first frame in which the component is enabled.
 * Activation goes through OnActivateButtonClicked, which hands OnBoostActivated to A.VOF.SA;
 * OnBoostActivated then switches the view to On.
 */
using UnityEngine;
using UnityEngine.UI;
using Pellevex.Core;

namespace Pellevex.Payment
{
    public sealed class RaldeNoBoostViewController : ClosableUiController
    {
        #region Inspector

        public UiTextController Title;
        public UiTextController Message;
        public UiTextController PrimaryActionButtonLabel;

        public Button ActivateButton;
        public Button PrimaryActionButton;
        public Button SecondaryActionButton;

        #endregion

        #region State

        private BoostPurchasable boostPurchasable;
        private BoostOptions boostOptions;

        private BoostState currentState;

        private enum BoostState
        {
            On,
            Off,
            NotInitialized,
            NoNetwork,
        }

        #endregion

        #region Unity Callbacks

        [JetBrains.Annotations.UsedImplicitly]
        private void OnEnable()
        {
            AddCallbacks();
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void OnDisable()
        {
            RemoveCallbacks();
        }

        private void AddCallbacks()
        {
            ActivateButton.onClick.AddListener(OnActivateButtonClicked);
            PrimaryActionButton.onClick.AddListener(OnClose);
            SecondaryActionButton.onClick.AddListener(OnClose);
        }

        private void RemoveCallbacks()
        {
            ActivateButton.onClick.RemoveAllListeners();
            PrimaryActionButton.onClick.RemoveAllListeners();
            SecondaryActionButton.onClick.RemoveAllListeners();
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void Update()
        {
            if (boostPurchasable.IsActive)
            {
                // While active, the countdown message is rewritten every frame. ChangeState's On
                // case never touches Message, so this line is the only thing that keeps the
                // remaining time current.
                Message.TextId("boost.timeleft.label", FormatUtils.FormatTime(boostPurchasable.TimeLeft));

                ChangeState(BoostState.On);
            }
            else if (boostPurchasable.NumberOfUnprocessedTransactions > 0)
            {
                // Unprocessed transactions map to NotInitialized, and ChangeState handles that
                // state by closing the popup through UiManager.ClosePopup.
                ChangeState(BoostState.NotInitialized);
            }
            else
            {
                ChangeState(BoostState.Off);
            }
        }

        #endregion

        #region API

        public void Initialize(BoostPurchasable purchasable, BoostOptions options)
        {
            boostPurchasable = purchasable;
            this.boostOptions = options;

            // Update never selects NoNetwork, so seeding currentState with it guarantees the next
            // ChangeState call passes the equality guard and fills in the labels.
            currentState = BoostState.NoNetwork;
            ChangeState(boostPurchasable.IsActive ? BoostState.On : BoostState.Off);
        }

        #endregion

        #region State

        private void ChangeState(BoostState boostState)
        {
            // Update calls this every frame, so this guard keeps the text from being reassigned
            // unless the state really changes.
            if (currentState == boostState)
                return;

            currentState = boostState;
            switch (boostState)
            {
                case BoostState.On:
                    Title.TextId("boost.active.title");
                    PrimaryActionButtonLabel.TextId("boost.okay.button");
                    break;
                case BoostState.Off:
                    Title.TextId("boost.title");
                    PrimaryActionButtonLabel.TextId("boost.activate.button");
                    // The message receives Duration divided by 60; a Duration of 1800, for
                    // example, is passed as 30.
                    Message.TextId("boost.message", boostOptions.Duration / 60);
                    break;
                case BoostState.NotInitialized:
                    UiManager.ClosePopup();
                    break;
            }
        }

        #endregion

        #region Callbacks

        private void OnActivateButtonClicked()
        {
            // When the boost cannot be activated right now, the popup simply closes and no
            // analytics event is sent.
            if (!boostPurchasable.IsAvailable)
            {
                OnClose();
                return;
            }

            AnalyticsManager.SendEvent(EventCategory.Ads, "BoostRequested");
            A.VOF.SA(OnBoostActivated);
        }

        private void OnBoostActivated()
        {
            boostPurchasable.Activate();
            Sounds.PlaySfx(SoundType.Buy);
            // The state switches to On right away instead of waiting for the next Update to notice
            // IsActive.
            ChangeState(BoostState.On);
            AnalyticsManager.SendEvent(EventCategory.Ads, "BoostActivated");
        }

        #endregion
    }
}
