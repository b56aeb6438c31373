namespace A
{
    #region Using Directives

    using JetBrains.Annotations;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <inheritdoc />
    /// <summary>
    ///     Handles user interaction for the missions listing menu screen.
    /// </summary>
    public sealed class MLD : DKD
    {
        /// <summary>Represents the skip button</summary>
        public Button VD;

        /// <summary>Reference to the close button</summary>
        public Button IN;

        /// <summary>Indicates the claim all rewards button</summary>
        public Button DE;

        /// <summary>Indicates the mission list parent group.</summary>
        public CanvasGroup NE;

        /// <summary>Indicates the mission views.</summary>
        public List<YLD> VE;

        /// <summary>Label announcing the next missions.</summary>
        public MNN BE;

        private static float animationLength;

        /// <summary>
        ///     Contains the useful
        ///     animator for this task.
        /// </summary>
        public Animator EE;

        /// <summary>
        ///     Message shown when no missions are listed.
        /// </summary>
        public MNN WE;

        private USD missions;

        private int lastRemaining = -1;

        private CCD effects;

        private QZD audioPlayer;

        private ERD rewards;

        private bool isClaiming;

        private System.Action onRefreshed;

        private Color activeColor = new Color32(27, 169, 0, 255);

        private Color inactiveColor = new Color32(110, 110, 110, 255);

        /// <inheritdoc />
        /// <summary>
        ///     When the menu screens is enabled.
        /// </summary>
        [UsedImplicitly]
        private void OnEnable()
        {
            AddListeners();
        }

        /// <inheritdoc />
        /// <summary>
        ///     When the menu screens is disabled.
        /// </summary>
        [UsedImplicitly]
        private void OnDisable()
        {
            RemoveListeners();
        }

        /// <inheritdoc />
        /// <summary>
        ///     Monitors the counter until new missions.
        /// </summary>
        [UsedImplicitly]
        private void Update()
        {
            // The counter label is rebuilt only when the remaining value changes, not every frame.
            var remaining = missions.YE();
            if (remaining == lastRemaining)
                return;
            // The request message is shown only when the list is empty and the counter has just
            // crossed from positive to zero or below.
            if (missions.JN.Count <= 0 && lastRemaining > 0 && remaining <= 0)
                WE.EN("missions.request.label");
            UpdateCounter(remaining);
            lastRemaining = remaining;
        }

        /// <summary>
        ///     Updates the counter label and the claim all button.
        /// </summary>
        private void UpdateCounter(int remaining)
        {
            // At zero or below the claim-all button is enabled and the next-missions label hidden.
            if (remaining <= 0)
            {
                BE.gameObject.SetActive(false);
                DE.GetComponent<AQD>().color = activeColor;
                DE.interactable = true;
            }
            else if (lastRemaining <= 0)
            {
                BE.gameObject.SetActive(true);
                DE.GetComponent<AQD>().color = inactiveColor;
                DE.interactable = false;
            }

            BE.EN("missions.newin.label", $"[#ffffff]{remaining.PN()}");
        }

        /// <summary>
        ///     Assigns the onClick handlers.
        /// </summary>
        private void AddListeners()
        {
            VD.onClick.AddListener(OnSkipClicked);
            IN.onClick.AddListener(OnCloseClicked);
            DE.onClick.AddListener(OnClaimAllClicked);
            for (var i = 0; i < VE.Count; i++)
            {
                // The index is copied into a local so each lambda keeps its own value instead of
                // sharing the loop variable.
                var index = i;
                var view = VE[index];
                view.BD.onClick.AddListener(() =>
                {
                    // Single claims are ignored while another claim animation is running, so
                    // rewards cannot be claimed twice at once.
                    if (isClaiming)
                        return;
                    StartCoroutine(ClaimRoutine(index));
                });
            }
        }

        private IEnumerator ClaimAllRoutine()
        {
            // Claims run one after another; each is awaited before the next card is checked.
            for (var i = 0; i < VE.Count; i++)
                if (VE[i].State == PHD.FD)
                    yield return StartCoroutine(ClaimRoutine(i));
            var firstLength = EE.runtimeAnimatorController.animationClips[0].length;
            var secondLength = EE.runtimeAnimatorController.animationClips[1].length;
            EE.SetTrigger("Animate");
            // The first clip is split into three equal steps with a sound on each; for example a
            // 1.5 second clip plays a sound every 0.5 seconds.
            for (var step = 0; step < 3; step++)
            {
                XN.RD(SoundType.GD);
                yield return KFN.FD(this, firstLength / 3);
            }
            // The list is refilled and the callback fired only when HB reports true.
            if (missions.HB())
            {
                RefreshMissions();
                FFN.I(onRefreshed);
            }

            yield return KFN.FD(this, secondLength / 2);
            XN.RD(SoundType.GD);
        }

        private IEnumerator ClaimRoutine(int index)
        {
            // The busy flag and animation run only when PB accepts the index; a refused claim does
            // nothing.
            if (missions.PB(index))
            {
                isClaiming = true;
                var view = VE[index];
                audioPlayer.RD(SoundType.OD);
                yield return effects.TD(rewards.FD, view.VD, view.ED, 0.5f, 1f, false, false);
                view.CD(PHD.DD);
                // isClaiming is cleared only after the reward effect finishes, so the close, skip
                // and focus handlers stay blocked during it.
                isClaiming = false;
            }
        }

        /// <summary>
        ///     Removes the onClick handler.
        /// </summary>
        private void RemoveListeners()
        {
            VD.onClick.RemoveAllListeners();
            IN.onClick.RemoveAllListeners();
            DE.onClick.RemoveAllListeners();
            foreach (var view in VE)
                view.BD.onClick.RemoveAllListeners();
        }

        /// <summary>
        ///     Initializes this view.
        /// </summary>
        public void TW([NotNull] USD missionService, [NotNull] CCD effectSpawner, [NotNull] ERD rewardService, [NotNull] QZD audio, [NotNull] System.Action refreshCallback)
        {
            audioPlayer = audio;
            missions = missionService;
            effects = effectSpawner;
            rewards = rewardService;
            onRefreshed = refreshCallback;
            RefreshMissions();
            // The counter is set directly after filling the list; lastRemaining stays -1 until
            // Update runs.
            UpdateCounter(missions.YE());
        }

        /// <summary>
        ///     Fills the mission views with the available missions.
        /// </summary>
        private void RefreshMissions()
        {
            var count = missions.JN.Count;
            if (count == 0)
            {
                // With an empty list HB is tried once; if it still yields nothing the empty-state
                // message is shown.
                if (missions.HB())
                    count = missions.JN.Count;
                else
                    WE.EN("missions.noneavailable.label");
            }

            WE.gameObject.SetActive(count == 0);
            // The list is hidden and made non-interactive rather than deactivated when empty.
            NE.alpha = count > 0 ? 1 : 0;
            NE.interactable = count > 0;
            // Only the first count views are filled, so VE must hold at least as many views as
            // missions; others keep earlier content.
            for (var i = 0; i < count; i++)
                VE[i].SD(missions.JN[i], missions);
        }

        /// <inheritdoc />
        /// <summary>
        ///     Invoked by the nav bar when this menu gains focus.
        /// </summary>
        public override void WW()
        {
            if (isClaiming)
                return;
            SW();
        }

        private void OnSkipClicked()
        {
            if (isClaiming)
                return;
            SW();
        }

        private void OnCloseClicked()
        {
            if (isClaiming)
                return;
            SW();
        }

        private void OnClaimAllClicked()
        {
            if (isClaiming)
                return;
            audioPlayer.RD(SoundType.FN);
            StartCoroutine(ClaimAllRoutine());
        }
    }
}
