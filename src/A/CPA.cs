using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    /// <summary>
    /// One row in the pooled construct list. The fixed size of 350 and spacing of 50 are what the
    /// scroll view uses for layout.
    /// </summary>
    public sealed class CPA : MenuButtonBase, IScrollViewElement<YPA> {
        [UnityEngine.SerializeField, UsedImplicitly] private Button _constructButton;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _constructImage;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _constructImage2;
        [UnityEngine.SerializeField, UsedImplicitly] private LocalizedText _buildingNameText;
        [UnityEngine.SerializeField, UsedImplicitly] private LocalizedText _buildingDescriptionText;
        [SerializeField, UsedImplicitly] private LocalizedText _buildingLevelText;
        [SerializeField, UsedImplicitly] private IconLabel _buildingTimeText;
        [UnityEngine.SerializeField, UsedImplicitly] private IconLabel _buildPrice;
        [UnityEngine.SerializeField, UsedImplicitly] private GameObject _constructButtonBackgroundObject;
        [UnityEngine.SerializeField, UsedImplicitly] private GameObject _hideableObject;
        [SerializeField, UsedImplicitly] private GameObject _levelObject;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _buildButtonImage;
        [SerializeField, UsedImplicitly] private Sprite _greenButton;
        [SerializeField, UsedImplicitly] private Sprite _greyButton;
        [SerializeField, UsedImplicitly] private GameObject _timerObject;
        [SerializeField, UsedImplicitly] private GameObject _timeImage;
        [SerializeField, UsedImplicitly] private UIAnimationCurve _constructScaleCurve;
        [SerializeField, UsedImplicitly] private Material _activeMaterial;
        [SerializeField, UsedImplicitly] private Material _inactiveMaterial;

        private string _buildingId;
        private bool _animateConstructButton;
        protected override Button Button => _constructButton;
        private int _minSize;
        public int MinSize { get { return _minSize; } private set { _minSize = value; } }
        private int _maxSize;
        public int MaxSize { get { return _maxSize; } private set { _maxSize = value; } }
        
        int IScrollViewElement<YPA>.GetMaxSize(YPA _) => 350;

        public int Size => 350;

        public int Spacing => 50;

        public float ScaleDuration => 0f;

        public void InitializeElement(YPA context) {
            UpdateSpecialState(context);
            // Locked entries have a null Building and Context, so everything below would fail on
            // them.
            if (context.IsLocked)
                return;
            // The sprite level is clamped to at least 2, so unbuilt (level 0) buildings show the
            // level 2 art.
            _constructImage.sprite = context.Context.GetSprite(Mathf.Max(context.Level, 2));
            _buildingNameText.Set(LocalizedString.Get(LocalizationKeys.BuildingName(context.Building.Id)));
            _buildingDescriptionText.Set(LocalizedString.Get(LocalizationKeys.BuildingDescription(context.Building.Id)));
            _buildingLevelText.gameObject.SetActive(context.ShowLevel);
            ResourceCost costToUse = context.Building.UpgradeCost(context.Level);
            bool notBuilt = context.Level < 1;
            if (context.ShowLevel) {
                _buildingLevelText.Set("level.label", Mathf.Max(1, context.Level));
                // With the level shown, the cost becomes zero, and so reads as free, unless the
                // building is at max level and not yet built. The resource type is kept, falling
                // back to Stone when there is no cost.
                if (!context.Building.IsMaxLevel || !notBuilt) {
                    costToUse = new ResourceCost(0, costToUse == null ? ResourceType.Stone : costToUse.Type);
                }
            }
            SetCost(costToUse);
            
            // Built entries that show a level use the convert duration. All others use the level 0
            // upgrade duration. A null leaves the timer untouched.
            int? nullable = context.ShowLevel && !notBuilt ? context.Settings.ConvertBuildingSeconds : context.Building.UpgradeSeconds(0);
            if (nullable.HasValue) {
                _buildingTimeText.StartCountdown(nullable.Value, 1);
            }
            _buildingId = context.Building.Id;
            _levelObject.SetActive(_buildingId.Equals("farm"));
        }

        private void SetCost(ResourceCost cost) {
            // Any amount of zero or below is shown as the localized "free" text.
            _buildPrice.Text = cost.Amount <= 0 ? LocalizedString.Get("common.free") : LocalizationKeys.Unlocalized(cost.Amount.ToString());
            // Only Iron and Food change the icon. Other types keep whatever icon was set before.
            switch (cost.Type) {
                case ResourceType.Iron:
                    _buildPrice.Icon = IconType.Iron;
                    break;
                case ResourceType.Food:
                    _buildPrice.Icon = IconType.Food;
                    break;
            }
        }

        public void SetScale(float scale) {
        }

        public void OnRecycle() {
        }

        /// <summary>
        /// Early returns leave the row greyed out and non-interactable. Missing resources still
        /// allow pressing, but the price is drawn in the unavailable colour.
        /// </summary>
        private void UpdateSpecialState(YPA context) {
            _timerObject.SetActive(!context.IsLocked);
            _timeImage.SetActive(context.IsLocked);
            switch (context.Result) {
                case OperationResult.NeedsStrongholdUpgrade:
                    SetReady(false);
                    _buildingDescriptionText.Set(LocalizedString.Get("base.create.upgradestronghold"));
                    return;
                case OperationResult.MaxBuildingsReached:
                    _buildingDescriptionText.Set(LocalizedString.Get("base.create.maxbuildings"));
                    _buildPrice.Color = ColorPalette.Instance.Get(TextColor.ResourceAvailable);
                    SetReady(false);
                    return;
                case OperationResult.AdvancedBuildingAlreadyExists:
                    SetReady(false);
                    _buildingDescriptionText.Set(LocalizedString.Get("base.convert.alreadybuilt"));
                    return;
                case OperationResult.ItemUnavailable:
                    SetReady(false);
                    return;
                case OperationResult.NotEnoughFood:
                case OperationResult.NotEnoughIron:
                    _buildPrice.Color = ColorPalette.Instance.Get(TextColor.ResourceUnavailable);
                    break;
                case OperationResult.Ok:
                    _buildPrice.Color = ColorPalette.Instance.Get(TextColor.ResourceAvailable);
                    break;
            }
            SetReady(transform);
        }

        private void SetReady(bool isReady) {
            _constructButtonBackgroundObject.SetActive(isReady);
            // Both the ready and not-ready tints are grey. Ready rows are only slightly brighter
            // (0.5 against 0.35).
            _constructImage.color = isReady ? new Color(0.5f, 0.5f, 0.5f) : new Color(0.35f, 0.35f, 0.35f);
            _buildButtonImage.color = isReady ? new Color(0.5f, 0.5f, 0.5f) : new Color(0.35f, 0.35f, 0.35f);
            _buildingNameText.TextColor = isReady ? TextColor.ResourceAvailable : TextColor.ResourceUnavailable;
            _hideableObject.SetActive(!isReady);
            _constructButton.interactable = isReady;
        }

        [UsedImplicitly]
        void Update() {
            if (_animateConstructButton) {
                AnimateButton();
            }
        }

        private void AnimateButton() {
            // The pulse runs on unscaled time, so it keeps animating while the game is paused. At
            // 5 rad/s one cycle takes about 1.26 seconds.
            float sinCurve = (float)Math.Sin(TimeHandler.Instance.TimeUnscaled * 5d);
            // Red moves between 0.4 and 0.5 while blue moves between 0.8 and 0.5 in the opposite
            // direction, giving a pulsing blue tint.
            float num1 = MathUtils.Remap(sinCurve, -1f, 1f, 0.4f, 0.5f);
            float num2 = MathUtils.Remap(sinCurve, -1f, 1f, 0.8f, 0.5f);
            Color color = _constructImage.color;
            color.b = num2;
            color.r = num1;
            _constructImage.color = color;
            _buildButtonImage.color = color;
        }

        public void ShowOpeningAnimation() {
            _animateConstructButton = true;
        }
    }
}
