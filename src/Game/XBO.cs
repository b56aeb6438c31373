/*
 * Drives a boost panel. XV supplies the player's boost data and settings, and Update then polls
 * that data every frame to choose Active, Exhausted or Ready. SetState changes the labels only
 * when the state differs, while the time-left text is refreshed every frame in Update. Clicking
 * activate either falls back to DD or requests the boost through DBO.YO, whose callback applies
 * and reports it.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;


namespace Game
{
    public sealed class XBO : CIO
    {
        public YNY Z;
        public YNY I;
        public YNY CO;
        public Button OO;
        public Button YO;
        public Button ZO;

        private ZQO boostData;
        private GJO boostSettings;
        /// <summary>
        /// Last applied state; Unset differs from every real state, so XV can force the next
        /// SetState to apply.
        /// </summary>
        private BoostState currentState;

        [@UsedImplicitly]
        private void OnEnable()
        {
            AddListeners();
        }

        [@UsedImplicitly]
        private void OnDisable()
        {
            RemoveListeners();
        }

        /// <summary>
        /// Listeners are added on enable and removed on disable; RemoveAllListeners also drops any
        /// other listeners on these three buttons.
        /// </summary>
        private void AddListeners()
        {
            OO.onClick.AddListener(OnActivateClicked);
            YO.onClick.AddListener(DD);
            ZO.onClick.AddListener(DD);
        }

        private void RemoveListeners()
        {
            OO.onClick.RemoveAllListeners();
            YO.onClick.RemoveAllListeners();
            ZO.onClick.RemoveAllListeners();
        }

        [@UsedImplicitly]
        private void Update()
        {
            // XV must have run first, because this reads boostData. An active boost wins over
            // exhaustion; NO above 0 without an active boost gives Exhausted.
            if (boostData.DO)
            {
                I.PY("boost.timeleft.label", UUO.UY(boostData.PO));
                SetState(BoostState.Active);
            }
            else if (boostData.NO > 0)
            {
                SetState(BoostState.Exhausted);
            }
            else
            {
                SetState(BoostState.Ready);
            }
        }

        public void XV(ZQO playerBoostData, GJO settings)
        {
            boostData = playerBoostData;
            boostSettings = settings;
            currentState = BoostState.Unset;
            SetState(playerBoostData.DO ? BoostState.Active : BoostState.Ready);
        }

        private void SetState(BoostState state)
        {
            if(currentState == state)
            {
                return;
            }
            currentState = state;
            switch (state)
            {
                case BoostState.Active:
                    Z.PY("boost.active.title");
                    CO.PY("boost.okay.button");
                    break;
                case BoostState.Ready:
                    Z.PY("boost.title");
                    CO.PY("boost.activate.button");
                    I.PY("boost.message", boostSettings.I/ 60);
                    break;
                case BoostState.Exhausted:
                    AZ.BZ();
                    break;
            }
        }

        private void OnActivateClicked()
        {
            // When boostData.GO is false, the click goes to DD, the handler also bound to YO and
            // ZO, and no boost is requested.
            if (!boostData.GO)
            {
                DD();
                return;
            }
            ZBO.JO(EventCategory.Ads, "BoostRequested");
            DBO.YO(OnBoostGranted);
        }

        private void OnBoostGranted()
        {
            boostData.KO();
            NZ.JO(SoundType.LevelUp);
            // Switching to Active here updates the labels at once instead of waiting for the next
            // Update poll.
            SetState(BoostState.Active);
            ZBO.JO(EventCategory.Ads, "BoostActivated");
            ERO.RO("Boost Activated");
        }

        private enum BoostState
        {
            Active,
            Ready,
            Exhausted,
            Unset
        }
    }
}
