/*
 * Displays one building entry in the construct menu's scroll list and turns a YPA context into a
 * name, description, price, build time and a ready or not-ready look. IKF is the entry point. It
 * first runs UpdateSpecialState, which picks the price color and readiness from context.Result.
 * Then, unless the context is locked, it fills the texts and hands the price to SetCost. SetReady
 * is the single place that switches the button, the tint and the hideable overlay between the two
 * looks. Once ShowOpeningAnimation sets its flag, Update pulses the image colors every frame.
 */
using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public sealed class CPA : XHA, LQF<YPA> {
        [UnityEngine.SerializeField, UsedImplicitly] private Button _constructButton;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _constructImage;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _constructImage2;
        [UnityEngine.SerializeField, UsedImplicitly] private AYA _buildingNameText;
        [UnityEngine.SerializeField, UsedImplicitly] private AYA _buildingDescriptionText;
        [SerializeField, UsedImplicitly] private AYA _buildingLevelText;
        [SerializeField, UsedImplicitly] private RGA _buildingTimeText;
        [UnityEngine.SerializeField, UsedImplicitly] private RGA _buildPrice;
        [UnityEngine.SerializeField, UsedImplicitly] private GameObject _constructButtonBackgroundObject;
        [UnityEngine.SerializeField, UsedImplicitly] private GameObject _hideableObject;
        [SerializeField, UsedImplicitly] private GameObject _levelObject;
        [UnityEngine.SerializeField, UsedImplicitly] private Image _buildButtonImage;
        [SerializeField, UsedImplicitly] private Sprite _greenButton;
        [SerializeField, UsedImplicitly] private Sprite _greyButton;
        [SerializeField, UsedImplicitly] private GameObject _timerObject;
        [SerializeField, UsedImplicitly] private GameObject _timeImage;
        [SerializeField, UsedImplicitly] private AnimationCurve _constructScaleCurve;
        [SerializeField, UsedImplicitly] private Material _activeMaterial;
        [SerializeField, UsedImplicitly] private Material _inactiveMaterial;

        private string _buildingId;
        private bool _animateConstructButton;
        protected override Button Button => _constructButton;
        private int _minSize;
        public int MinSize { get { return _minSize; } private set { _minSize = value; } }
        private int _maxSize;
        public int MaxSize { get { return _maxSize; } private set { _maxSize = value; } }
        
        /// <summary>
        /// The explicit interface member and Size both report a fixed 350, whatever context is
        /// passed.
        /// </summary>
        int LQF<YPA>.FKF(YPA _) => 350;

        public int Size => 350;

        public int Spacing => 50;

        public float ScaleDuration => 0f;

        public void IKF(YPA context) {
            UpdateSpecialState(context);
            // A locked context stops here, after UpdateSpecialState has set the timers and
            // readiness, so none of the building fields below are read.
            if (context.IsLocked)
                return;
            // Level is raised to at least 2 before the sprite lookup, so levels 0 and 1 ask for
            // the same image as level 2.
            _constructImage.sprite = context.Context.I(Mathf.Max(context.Level, 2));
            _buildingNameText.VF(EQF.RA(JQF.ZI(context.I.Id)));
            _buildingDescriptionText.VF(EQF.RA(JQF.BI(context.I.Id)));
            _buildingLevelText.gameObject.SetActive(context.ShowLevel);
            // The cost is fetched for the context's level before the override below may replace
            // it.
            MDF costToUse = context.I.KA(context.Level);
            bool notBuilt = context.Level < 1;
            if (context.ShowLevel) {
                // The Max makes level 0 display as level 1.
                _buildingLevelText.VF("level.label", Mathf.Max(1, context.Level));
                // With the level shown, the cost becomes zero, and so reads as free, unless the
                // building is an advanced one not yet built.
                if (!context.I.I || !notBuilt) {
                    // The resource type is kept, or None when there is no cost object, so SetCost
                    // can still pick the matching icon. For example, an Iron cost of 200 becomes 0
                    // Iron and reads as free.
                    costToUse = new MDF(0, costToUse == null ? ResourceType.None : costToUse.Z);
                }
            }
            SetCost(costToUse);
            
            // Built buildings shown with a level take their time from the conversion setting, and
            // all others use context.I.AA(0). A null result leaves the time text as it was.
            int? nullable = context.ShowLevel && !notBuilt ? context.Settings.ConvertBuildingSeconds : context.I.AA(0);
            if (nullable.HasValue) {
                _buildingTimeText.QA(nullable.Value, 1);
            }
            _buildingId = context.I.Id;
            // Only the building with id "farm" shows the level object.
            _levelObject.SetActive(_buildingId.Equals("farm"));
        }

        private void SetCost(MDF cost) {
            // Any amount of zero or less reads as the localized free text, and otherwise the
            // number is formatted through JQF.ZA.
            _buildPrice.TA = cost.I <= 0 ? EQF.RA("common.free") : JQF.ZA(cost.I.ToString());
            // Only Iron and Food change the icon. Any other resource type, including None from a
            // zero cost, keeps whatever icon was set before.
            switch (cost.Z) {
                case ResourceType.Iron:
                    _buildPrice.WA = IconType.Iron;
                    break;
                case ResourceType.Food:
                    _buildPrice.WA = IconType.Food;
                    break;
            }
        }

        public void JKF(float scale) {
        }

        public void EKF() {
        }

        private void UpdateSpecialState(YPA context) {
            // The timer and the time image are opposites: locked contexts show only the time
            // image.
            _timerObject.SetActive(!context.IsLocked);
            _timeImage.SetActive(context.IsLocked);
            switch (context.Result) {
                // The first four cases mark the entry not ready and return early, and three of
                // them write a reason text into the description. MaxBuildingsReached also sets the
                // price to the available color.
                case OperationResult.NeedsStrongholdUpgrade:
                    SetReady(false);
                    _buildingDescriptionText.VF(EQF.RA("base.create.upgradestronghold"));
                    return;
                case OperationResult.MaxBuildingsReached:
                    _buildingDescriptionText.VF(EQF.RA("base.create.maxbuildings"));
                    _buildPrice.UA = XYA.LA.QA(TextColor.ResourceAvailable);
                    SetReady(false);
                    return;
                case OperationResult.AdvancedBuildingAlreadyExists:
                    SetReady(false);
                    _buildingDescriptionText.VF(EQF.RA("base.convert.alreadybuilt"));
                    return;
                case OperationResult.ItemUnavailable:
                    SetReady(false);
                    return;
                // Missing resources only turn the price text to the unavailable color, and the
                // entry still goes on to the final readiness call.
                case OperationResult.NotEnoughFood:
                case OperationResult.NotEnoughIron:
                    _buildPrice.UA = XYA.LA.QA(TextColor.ResourceUnavailable);
                    break;
                case OperationResult.Ok:
                    _buildPrice.UA = XYA.LA.QA(TextColor.ResourceAvailable);
                    break;
            }
            SetReady(transform);
        }

        private void SetReady(bool isReady) {
            _constructButtonBackgroundObject.SetActive(isReady);
            // Ready entries get a 0.5 grey tint and not-ready ones a darker 0.35, applied to both
            // images.
            _constructImage.color = isReady ? new Color(0.5f, 0.5f, 0.5f) : new Color(0.35f, 0.35f, 0.35f);
            _buildButtonImage.color = isReady ? new Color(0.5f, 0.5f, 0.5f) : new Color(0.35f, 0.35f, 0.35f);
            _buildingNameText.PF = isReady ? TextColor.ResourceAvailable : TextColor.ResourceUnavailable;
            // The hideable object shows only when the entry is not ready, and the button then
            // stops taking clicks.
            _hideableObject.SetActive(!isReady);
            _constructButton.interactable = isReady;
        }

        [UsedImplicitly]
        void Update() {
            // Nothing in this class clears the flag, so once started the pulse runs every frame
            // and overwrites the tint that SetReady set.
            if (_animateConstructButton) {
                AnimateButton();
            }
        }

        private void AnimateButton() {
            // The sine is taken of XLF.HA.SA times 5. That one value feeds both the red and blue
            // channels, so they move in step, while green and alpha keep their current values.
            float sinCurve = (float)Math.Sin(XLF.HA.SA * 5d);
            float num1 = MathMx.Z(sinCurve, -1f, 1f, 0.4f, 0.5f);
            float num2 = MathMx.Z(sinCurve, -1f, 1f, 0.8f, 0.5f);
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
