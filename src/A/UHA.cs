/*
 * Dialog for spending gems. PFF prepares the frame through the base KHJ and then fills in a
 * message and the gem count read from the progress provider's visible progress.
 */
using GameLogic.Items;
using GameLogic.Shop;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public sealed class UHA : ORA {
        public override string TrackingId {
            get {
                return "ConsumeGems";
            }
        }

        [SerializeField, UsedImplicitly]
        private LHA CF;

        [SerializeField, UsedImplicitly]
        private AYA RF;

        [SerializeField, UsedImplicitly]
        private AYA HF;

        [SXF]
        private ALA progressProvider;

        public override LHA Frame {
            get {
                return CF;
            }
        }

        public void PFF(int amount) {
            base.KHJ();
            RF.VF(EQF.RA("dialog.consumegems.message"));
            // The count is formatted with "D", so it shows as plain digits without group
            // separators.
            HF.KI(progressProvider.VisibleProgress.Gems.ToString("D"));
        }
    }
}
