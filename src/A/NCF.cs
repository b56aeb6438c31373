/*
 * Mission-completed panel: PFF fills its parts from a mission (TUA from the definition id, UUA
 * from the definition), OnEnable resets UUA each time the panel is shown, and OMA steers the
 * tutorial hint shown over it.
 */
using DarkTonic.MasterAudio;
using Support;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
    public sealed class NCF : ORA, ZWF
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private LHA VP;

        public override string TrackingId
        {
            get
            {
                return "MissionCompleted";
            }
        }
     
        public override LHA Frame
        {
            get
            {
                return VP;
            }
        }
       
        [UsedImplicitlyAttribute]
        [SerializeField]
        private AYA TUA;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private ZRA UUA;

        [UsedImplicitlyAttribute]
        [SerializeField]
        [SoundGroup]
        private string OUA;

        [SXF]
        private CTF tutorial;

        [SXF]
        private UXA hintOverlay;

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            UUA.OFF();
        }

        public void PFF(TII a)
        {
            // KHJ runs before either part is filled.
            KHJ();
            TUA.VF(EQF.RA(JQF.LJ(a.Definition.Id)));
            UUA.HFF(a.Definition.OA());
        }

        public string HNI => OUA;

        public void OMA()
        {
            // With no active tutorial step, only the overlay's AWF is called.
            if (tutorial.PFJ == null)
            {
                hintOverlay.AWF();
                return;
            }

            var trackingTag = tutorial.PFJ.Id;

            // Only "collect_mission" shows a hint; any other step id leaves the overlay untouched.
            switch (trackingTag)
            {
                case "collect_mission":
                    hintOverlay.BSF(WA[0].ZFF, OnHintFinished, ArrowPosition.Down);
                    break;
            }
        }

        private void OnHintFinished()
        {
            // Hint completion calls KWF on the overlay, then EIJ(false) on the tutorial, the same
            // pair PCF uses.
            hintOverlay.KWF();
            tutorial.EIJ(false);
        }
    }
}
