using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A {
    /// <summary>
    /// Prompt shown when another construction is ongoing. It offers to skip it with gems or to open
    /// the shop.
    /// </summary>
    public sealed class WPA : TutorialUpgradeRequestScreen {
        [UnityEngine.SerializeField, UsedImplicitly] private FrameBase _frame;
        [UsedImplicitly, SerializeField] private LocalizedText _desc;
        [UsedImplicitly, SerializeField] private BreakoutReponsiveButton _screenButton;
        [UsedImplicitly, SerializeField] private BreakoutReponsiveButton _skipButton;
        [UsedImplicitly, SerializeField] private BreakoutReponsiveButton _buyGemsButton;
        [Inject] private ParentOverlayScreen _parentOverlayScreen;

        public override string TrackingId => "OtherConstructionOngoing";

        public override FrameBase Frame => _frame;

        public void Show(int costGem, LocalizedString costGemText, Action action) {
            Tutorial();
            // Tapping the screen only closes the prompt, without running the action.
            _screenButton.OnButtonDidClick = () => ActionUtils.SafeInvoke(_frame.CloseAction);
            _skipButton.OnButtonDidClick = () => {
                ActionUtils.SafeInvoke(_frame.CloseAction);
                // The frame closes before the action runs, so the action may open another screen.
                ActionUtils.SafeInvoke(action);
            };
            _buyGemsButton.OnButtonDidClick = delegate {
                ActionUtils.SafeInvoke(_frame.CloseAction);
                _parentOverlayScreen.ShowShop(TabType.ShopResources);
            };
            // The skip label gets its text key, gem sprite and cost as ordered arguments.
            _skipButton.SetText(new object[] {"button.skip", SpriteLookup.GetResourceSprite(ResourceType.Gems), costGem.ToString()});
            _desc.Set(costGemText);
        }
    }
}
