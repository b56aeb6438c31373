/*
 * Turns a held press on the button into repeated actions. OnPointerDown records the press start on
 * the XLF.HA.YA clock. While the button is pressed and LF is set, Update switches to repeating
 * once more than 0.4 has elapsed. After that it hands LF to GVN.I whenever the gap since the last
 * repeat exceeds an interval that MathMx.Z derives from the elapsed time. Pointer exit or click
 * ends the press, and a plain click still reaches LF through the XHA button listener.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A {
    public sealed class OHA : XHA, IPointerClickHandler, IPointerDownHandler, IPointerExitHandler, IEventSystemHandler {
        [SerializeField, UsedImplicitly]
        private Button SF;
        private bool isPressed;
        private bool isRepeating;
        private double pressStartTime;
        private double lastRepeatTime;

        [UsedImplicitly]
        private void Update() {
            if (!isPressed || LF == null) {
                return;
            }
            double elapsed = XLF.HA.YA - pressStartTime;
            if (isRepeating) {
                // OnPointerDown leaves lastRepeatTime unchanged, so the first check of a new
                // repeat run measures from the last repeat of an earlier press.
                double lastActionTime = XLF.HA.YA - lastRepeatTime;
                float dt = MathMx.Z((float)elapsed, 0f, 1f, 0.4f, 0.1f);
                // QF is the interactable flag set through UMA, so a button made non-interactable
                // stops repeating even while it is still held.
                if (QF && lastActionTime > dt ) {
                    GVN.I(LF);
                    lastRepeatTime = XLF.HA.YA;
                }

            } else if (elapsed > 0.4000000059604645) {
                isRepeating = true;
            }
        }

        public void OnPointerDown(PointerEventData eventData) {
            isPressed = true;
            isRepeating = false;
            pressStartTime = XLF.HA.YA;
        }

        public void OnPointerExit(PointerEventData eventData) {
            if (!isPressed) {
                return;
            }
            isPressed = false;
        }

        public void OnPointerClick(PointerEventData eventData) {
            isPressed = false;
            if (isRepeating) {
                isRepeating = false;
            }
        }

        protected override Button Button {
            get {
                return SF;
            }
        }
    }
}
