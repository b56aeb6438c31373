/*
 * Shows the leaderboard screen: XA hands itself to the view FV through RV and then activates the
 * view's game object, ZA deactivates it, and RR forwards to the ELV fetched in Start.
 */
namespace A
{
    using UnityEngine;

    public sealed class JLV : ALV
    {
        public KJV FV;
        private ELV roomManager;

        public JLV()
        {
        }

        public override string PA
        {
            get
            {
                return "Leaderboard";
            }
        }

        public override bool RA
        {
            get
            {
                return true;
            }
        }

        public override bool LA
        {
            get
            {
                return true;
            }
        }

        public override bool QA
        {
            get
            {
                return true;
            }
        }

        public override GameObject EA
        {
            get
            {
                return this.FV.gameObject;
            }
        }

        public override YLV DA
        {
            get
            {
                return YLV.Z;
            }
        }

        public override void XA()
        {
            // RV runs before SetActive, so the view receives this screen while it is still
            // inactive.
            this.FV.RV(this);
            this.EA.SetActive(true);
        }

        public override void ZA()
        {
            this.EA.SetActive(false);
        }

        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private void Start()
        {
            // roomManager stays null until Start runs, so a call to RR before that throws a
            // NullReferenceException.
            this.roomManager = GNN.BV<ELV>();
        }

        public void RR()
        {
            this.roomManager.CF();
        }
    }
}
