/*
 * One action cell. JA fills the icon, label and optional count from a PPA once, and wires the
 * button to run the model's action and then onClick. EA turns the count text into the free label.
 */
using System;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace A {
    public sealed class NPA : MonoBehaviour, IDragHandler {
        // image and texts
        [FormerlySerializedAs("I"), SerializeField, UsedImplicitlyAttribute] private MyText label;
        [FormerlySerializedAs("Z"), SerializeField, UsedImplicitlyAttribute] private Button button;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitlyAttribute] private Image icon;
        [FormerlySerializedAs("AA"), SerializeField, UsedImplicitlyAttribute] private MyText countText;

        private bool initialized;
        private static int nextClickFrame;

        public void JA(PPA model, Action onClick) {
            // Later calls are ignored, so the listener is added only once and the first model
            // stays.
            if (initialized) return;
            icon.sprite = model.KA;
            label.VF(model.I);
            button.onClick.AddListener(delegate {
                int frame = Time.frameCount;
                // The throttle is static, so it spans all cells. A click at frame 100 sets the
                // next allowed frame to 102, and clicks on any cell in frames 100 and 101 are
                // ignored.
                if (frame < nextClickFrame) return;

                nextClickFrame = frame + 2;
                GVN.I(model.Z);
                GVN.I(onClick);
                MasterAudio.PlaySoundAndForget("tap");
            });

            bool hasCount = model.AA.HasValue;
            ((Component) countText.transform.parent).gameObject.SetActive(hasCount);
            if (hasCount) countText.VF(JQF.ZA(JQF.GI("x ", Color.cyan) + model.AA));

            initialized = true;
        }

        public void OnDrag(PointerEventData eventData) {
        }

        public void EA() {
            countText.UF = true;
            countText.VF("common.free");
        }
    }
}
