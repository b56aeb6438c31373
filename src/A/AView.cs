using UnityEngine;

namespace A
{
    /// <summary>
    /// A view that the GameSystem opens and closes; its Container is shown while it is open.
    /// </summary>
    public abstract class AView : MonoBehaviour
    {
        public MusicTrack MusicTrack = MusicTrack.Unchanged;

        public AViewStatus Status { get; internal set; }

        public abstract string Name { get; }
        public virtual GameObject Container => gameObject;

        public abstract bool IsFullscreen { get; }
        public virtual bool ClosesOnHomeAction => false;
        public abstract bool RaycastBlocker { get; }
        public abstract ViewCategory Category { get; }
        public virtual bool RequiresEnergyWhenLaunchingView => false;

        public abstract void OpenAction();
        public virtual void CloseAction()
        {
        }

        public abstract void CloseActionCompleted();
    }
}
