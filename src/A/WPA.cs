/*
 * A popup for when another construction is already running. PFF wires its three buttons and fills
 * the skip label and the description.
 */
using System;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using Object = UnityEngine.Object;

namespace A {
    public sealed class WPA : ORA {
        [UnityEngine.SerializeField, UsedImplicitly] private LHA _frame;
        [UsedImplicitly, SerializeField] private AYA _desc;
        [UsedImplicitly, SerializeField] private ZHA _screenButton;
        [UsedImplicitly, SerializeField] private ZHA _skipButton;
        [UsedImplicitly, SerializeField] private ZHA _buyGemsButton;
        [SXF] private UXA _parentOverlayScreen;

        public override string TrackingId => "OtherConstructionOngoing";

        public override LHA Frame => _frame;

        public void PFF(int costGem, EQF costGemText, Action action) {
            // Every button first invokes the frame's WA. The skip button then runs the supplied
            // action, and the gems button opens the resources shop tab.
            _screenButton.LF = () => GVN.I(_frame.WA);
            _skipButton.LF = () => {
                GVN.I(_frame.WA);
                GVN.I(action);
            };
            _buyGemsButton.LF = delegate {
                GVN.I(_frame.WA);
                _parentOverlayScreen.ASF(TabType.ShopResources);
            };
            // The skip label is built from the button.skip key, the gems icon and the gem cost as
            // text.
            _skipButton.IIF(new object[] {"button.skip", HHA.IA(ResourceType.Gems), costGem.ToString()});
            _desc.VF(costGemText);
        }
    }
}
