/*
 * Shows the state of a boost timer in a popup and lets the player start the boost through an ad.
 * ConfigureWith must run before the first Update, because Update reads Boost every frame and moves
 * the popup between states through SetState. SetState rewrites the title and button text only when
 * the state actually changes. While the boost is active, Update rewrites the message every frame
 * with the remaining time. Pressing the okay button requests an ad, and the boost is activated in
 * that request's callback.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class BoostDialogPopup : DialogPopup 
    {
        public MyText Title;
        public MyText Message;
        public MyText OkayButtonText;

        public Button OkayButton, WatchAdsButton, WatchAdsButton2;

        private BoostTimer Boost;
        private BoostSettings BoostConfig;

        /// <summary>
        /// Holds the last state applied by SetState, which uses it to skip repeated work.
        /// </summary>
        private BoostState _state;

        private enum BoostState
        {
            Active, InitialDetails, ActivatedButNotWatchedAd, Unknown,
        }

        #region Unity lifecycle

        [UsedImplicitly] private void OnEnable()
        {
            OnEnable_();
        }

        [UsedImplicitly] private void OnDisable()
        {
            OnDisable_();
        }

        #endregion

        private void OnEnable_()
        {
            OkayButton.onClick.AddListener(OnOkayButtonClicked);
            WatchAdsButton.onClick.AddListener(OnWatchAdsButtonClicked);
            WatchAdsButton2.onClick.AddListener(OnWatchAdsButtonClicked);
        }

        /// <summary>
        /// RemoveAllListeners clears every listener on these buttons, not only the ones added in
        /// OnEnable_, so repeated enable and disable cycles never stack duplicate handlers.
        /// </summary>
        private void OnDisable_()
        {
            OkayButton.onClick.RemoveAllListeners();
            WatchAdsButton.onClick.RemoveAllListeners();
            WatchAdsButton2.onClick.RemoveAllListeners();
        }

        [UsedImplicitly] private void Update()
        {
            if (Boost.Active)
            {
                // The message is refreshed on every frame while the boost is active, even though
                // SetState returns early after the first of those frames.
                Message.VF("boost.timeleft.label", Boost.RemainingTime.ToTimeRepresentation());
                SetState(BoostState.Active);
            }
            else if (Boost.PendingTime > 0)
            {
                // A boost with pending time that is not yet active closes the popup, through the
                // ActivatedButNotWatchedAd case in SetState.
                SetState(BoostState.ActivatedButNotWatchedAd);
            }
            else
            {
                SetState(BoostState.InitialDetails);
            }
        }

        public void ConfigureWith(BoostTimer boost, BoostSettings boostSettings)
        {
            Boost = boost;
            BoostConfig = boostSettings;
            // Resetting to Unknown guarantees that the next SetState is not skipped by its
            // equality check, even when an earlier configuration left the same state.
            _state = BoostState.Unknown;
            SetState(boost.Active ? BoostState.Active : BoostState.InitialDetails);
        }

        private void SetState(BoostState state)
        {
            if (_state == state)
            {
                return;
            }

            _state = state;

            switch (state)
            {
                case BoostState.Active:
                    Title.VF("boost.active.title");
                    OkayButtonText.VF("boost.okay.button");
                    break;
                case BoostState.InitialDetails:
                    Title.VF("boost.title");
                    OkayButtonText.VF("boost.activate.button");
                    // Duration is divided by 60 before it is put into the message; for example,
                    // 1800 gives 30.
                    Message.VF("boost.message", BoostConfig.Duration / 60);
                    break;
                case BoostState.ActivatedButNotWatchedAd:
                    PopupsAndSlidersOpener.ClosePopup();
                    break;
            }
        }

        private void OnOkayButtonClicked()
        {
            // When the boost is not available, the click is handled exactly like a watch-ads
            // click.
            if (!Boost.Available)
            {
                OnWatchAdsButtonClicked();
                return;
            }
            Metrica.Event(EventCategory.Ads, "BoostRequested");
            // The boost is activated only through OnOkayButtonClicked_, which is passed as the
            // callback of the ad request.
            MyAdsManager.ShowZoneAdIfNot(OnOkayButtonClicked_);
        }

        private void OnOkayButtonClicked_()
        {
            Boost.Activate();
            Sounds.Play(SoundType.LevelUp);
            // Only the title and button text change here; the remaining-time message is filled in
            // by the next Update.
            SetState(BoostState.Active);
            Metrica.Event(EventCategory.Ads, "BoostActivated");
            AppAnalytics.ReportEvent("Boost Activated", null);
        }
    }
}
