/*
 * Base for UI buttons that invoke the LF action. When enabled, it subscribes to the Button
 * supplied by the subclass and applies the stored interactable flag. Clicks go through a throttle
 * shared by every instance and play the TMA sound. UMA keeps the flag and the button in step.
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public abstract class XHA : Service {
        /// <summary>
        /// Shared by all XHA instances. A click in frame 100 sets it to 102, so clicks on any such
        /// button in frame 101 are ignored and frame 102 works again.
        /// </summary>
        private static int nextClickFrame;

        public System.Action LF;

        private RectTransform cachedRectTransform;

        protected bool QF = true;

        protected virtual string TMA {
            get {
                return "tap";
            }
        }

        public RectTransform ZFF {
            get {
                if (cachedRectTransform == null) {
                    cachedRectTransform = GetComponent<RectTransform>();
                }
                return cachedRectTransform;
            }
        }

        public bool VFF {
            get {
                return QF;
            }
        }

        protected abstract Button Button {
            get;
        }

        [UsedImplicitly]
        protected virtual void OnEnable() {
            if (Button == null) {
                return;
            }
            Button.onClick.AddListener(OnButtonClick);
            // Reapplying QF here lets a UMA call made while the object was disabled take effect.
            Button.interactable = QF;
        }

        [UsedImplicitly]
        protected virtual void OnDisable() {
            if (Button == null) {
                return;
            }
            // This removes every runtime listener on onClick, not only OnButtonClick.
            Button.onClick.RemoveAllListeners();
        }

        public virtual void UMA(bool interactable) {
            QF = interactable;
            if (Button == null) {
                return;
            }
            Button.interactable = interactable;
        }

        private void OnButtonClick() {
            int frameCount = Time.frameCount;
            if (frameCount < nextClickFrame) {
                return;
            }
            nextClickFrame = frameCount + 2;
            GVN.I(LF);
            // TMA is overridable, so subclasses can pick another sound name than "tap".
            MasterAudio.PlaySoundAndForget(TMA, 1f, null, 0f, null);
        }
    }
}
