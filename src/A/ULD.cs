namespace A
{
    #region Using Directives

    using JetBrains.Annotations;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.UI;

    #endregion

    /// <inheritdoc />
    /// <summary>
    ///     Handles user interaction with the missions rewards.
    /// </summary>
    public sealed class ULD : DKD
    {
        /// <summary>Reference to the skip button</summary>
        public Button IN;

        /// <summary>Indicates the claim button.</summary>
        public Button UE;

        /// <summary>Indicates the reward name.</summary>
        public MNN RE;

        /// <summary>Visual representation for this reward prize.</summary>
        public Image JE;

        /// <summary>Icon for currency rewards.</summary>
        public Sprite HE;

        /// <summary>Icon for token rewards.</summary>
        public Sprite PE;

        /// <summary>Parent game object that contains orb rewards.</summary>
        public GameObject SE;

        /// <summary>Indicates a token (and possibly orb) reward.</summary>
        public MNN CE;

        /// <summary>Indicates an orb reward.</summary>
        public MNN GE;

        /// <summary>Holds the orb icon sprite.</summary>
        public Image KE;

        /// <summary>Indicates the spawn position for the token reward.</summary>
        public Transform LE;

        private ARD reward;

        private int tokenAmount;

        private bool isClaiming;

        private bool effectOption;

        private System.Action onClaimed;

        private CCD effects;

        private PSD wallet;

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

        /// <summary>
        ///     Assigns the onClick handlers.
        /// </summary>
        private void AddListeners()
        {
            IN.onClick.AddListener(OnSkipClicked);
            UE.onClick.AddListener(OnClaimClicked);
        }

        /// <summary>
        ///     Removes the onClick listener.
        /// </summary>
        private void RemoveListeners()
        {
            IN.onClick.RemoveAllListeners();
            UE.onClick.RemoveAllListeners();
        }

        private IEnumerator ClaimRoutine()
        {
            // isClaiming is never cleared here, so this screen can claim only once per instance.
            isClaiming = true;
            switch (reward.SD)
            {
                case ProductType.I:
                case ProductType.DD:
                    // A positive KD marks a currency reward; otherwise the LD amount is animated,
                    // with a longer 4 second duration.
                    if (reward.KD > 0)
                        yield return effects.AD((int) reward.KD, RE, JE.transform, 1f, 2f, false, 0, -1, effectOption);
                    else
                        yield return effects.TD(reward.LD, RE, JE.transform, 1f, 4f, false, effectOption);
                    break;
                case ProductType.FD:
                    yield return effects.AD(tokenAmount, CE, LE, 1f, 2f, false, 0, -1, effectOption);
                    break;
            }

            // For currency and token rewards without an item, onClaimed may be unset; FFN.I
            // receives it as is.
            FFN.I(onClaimed);
            MN.MV();
        }

        /// <summary>
        ///     Shows the given reward.
        /// </summary>
        public void TW([NotNull] ARD rewardData, [NotNull] string itemId, [NotNull] GUD catalog, [NotNull] CCD effectSpawner, [NotNull] PSD playerWallet, bool option)
        {
            effectOption = option;
            reward = rewardData;
            effects = effectSpawner;
            wallet = playerWallet;
            var rect = JE.GetComponent<RectTransform>();
            switch (rewardData.SD)
            {
                case ProductType.I:
                case ProductType.DD:
                    // The same rule as in ClaimRoutine: a positive KD means currency, otherwise LD
                    // is shown with the token icon.
                    var isCurrency = rewardData.KD > 0;
                    var amount = isCurrency ? rewardData.KD : rewardData.LD;
                    wallet.MD = rewardData.KD;
                    wallet.OD = rewardData.LD;
                    RE.YN = amount.GN();
                    JE.gameObject.SetActive(true);
                    SE.SetActive(false);
                    RE.gameObject.SetActive(true);
                    var icon = isCurrency ? HE : PE;
                    JE.sprite = icon;
                    rect.anchoredPosition = new Vector2(-8, -20);
                    break;
                case ProductType.Z:
                    JE.gameObject.SetActive(true);
                    RE.gameObject.SetActive(false);
                    SE.SetActive(false);
                    var itemIcon = catalog.FD.WD.ND[itemId].UN(false);
                    JE.sprite = itemIcon;
                    rect.anchoredPosition = new Vector2(0, 20);
                    // The item is handed out through onClaimed, run only after the claim routine
                    // finishes.
                    onClaimed = () => MN.WD.YB(itemId);
                    break;
                case ProductType.FD:
                    JE.gameObject.SetActive(false);
                    SE.SetActive(true);
                    // If no bundle matches itemId, the orb group is shown without filling its
                    // labels and no claim callback is set.
                    var bundle = rewardData.QD.Find(entry => entry.I == itemId);
                    if (bundle != null)
                    {
                        // The bundle's first entry gives the token amount and its second entry the
                        // orb item.
                        var tokens = catalog.FD.RD[bundle.ND[0].I].KD;
                        var orb = catalog.FD.WD.ND[bundle.ND[1].Z];
                        wallet.MD = tokens;
                        // The token count is cast to int for the effect; values beyond the int
                        // range would not survive the cast.
                        tokenAmount = (int) tokens;
                        CE.YN = tokens.GN();
                        KE.sprite = orb.UN(false);
                        GE.EN(orb.FD.EV());
                        onClaimed = () => MN.WD.YB(bundle.ND[1].Z);
                    }

                    break;
            }
        }

        /// <inheritdoc />
        /// <summary>
        ///     Invoked by the nav bar when this menu gains focus.
        /// </summary>
        public override void WW()
        {
            // Gaining focus claims the reward immediately, the same as pressing claim but without
            // the button sound.
            if (isClaiming)
                return;
            StartCoroutine(ClaimRoutine());
        }

        private void OnSkipClicked()
        {
            if (isClaiming)
                return;
            XN.RD(SoundType.FN);
            StartCoroutine(ClaimRoutine());
        }

        private void OnClaimClicked()
        {
            if (isClaiming)
                return;
            XN.RD(SoundType.FN);
            StartCoroutine(ClaimRoutine());
        }
    }
}
