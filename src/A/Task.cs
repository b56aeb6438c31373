/*
 * An abstract MonoBehaviour base for tasks, with a title, blocking and repeatable flags, an LWO
 * type and a settable SWO status. By default a task has no overlay, does not hide the HUD, is not
 * optional or hidden, and shows its overlay exactly when it is blocking. Begin, Complete and
 * Cancel do nothing unless overridden.
 */
using UnityEngine;

namespace A {
    public abstract class Task : MonoBehaviour {
        public Sprite icon;
        public MusicTrack music;
        private SWO status;

        public abstract string Title { get; }

        public abstract bool IsBlocking { get; }

        public abstract bool IsRepeatable { get; }

        public abstract LWO Type { get; }

        public SWO Status {
            get { return status; }
            set { status = value; }
        }

        public virtual GameObject Overlay {
            get { return null; }
        }

        public virtual bool HidesHud {
            get { return false; }
        }

        public virtual bool ShowsOverlay {
            get { return IsBlocking; }
        }

        public virtual bool IsOptional {
            get { return false; }
        }

        public virtual bool IsHidden {
            get { return false; }
        }

        public virtual void Begin() {
        }

        public virtual void SetOverlayVisible(bool visible) {
            // With the base Overlay returning null, this does nothing unless a subclass overrides
            // Overlay.
            if (Overlay != null) {
                Overlay.SetActive(visible);
            }
        }

        public virtual void Complete() {
        }

        public virtual void Cancel() {
        }
    }
}
