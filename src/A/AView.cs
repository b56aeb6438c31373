using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
    /// <summary>
    /// A view that the GameSystem or the activity stack TER opens and closes; its Container is
    /// shown while it is open. As a DER it reports its name, content and flags under DER's names
    /// (as the O and D copies of these views do).
    /// </summary>
    public abstract class AView : DER
    {
        public MusicTrack MusicTrack = MusicTrack.Unchanged;

        public new AViewStatus Status { get; internal set; }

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

        public override string BW => Name;
        public override bool XW => IsFullscreen;
        public override bool SW => RaycastBlocker;
        public override QER LW => QER.Basic;
        public override GameObject YW => Container;
        public override bool FW => RequiresEnergyWhenLaunchingView;
        public override bool KW => ClosesOnHomeAction;

        public override void NC()
        {
            Status = AViewStatus.Open;
            OpenAction();
        }

        public override void VC()
        {
            Status = AViewStatus.Closed;
            CloseAction();
            CloseActionCompleted();
        }
    }
}
