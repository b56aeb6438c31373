/*
 * Runs a DER screen around the ONA view VR. NC passes the screen to VR.UR and then activates YW,
 * and VC hides YW again.
 */
using JetBrains.Annotations;
using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
    public sealed partial class OTR : DER
    {
        public ONA VR;
        private TER roomManager;
        
        public override string BW
        {
            get { return "Leaderboard"; }
        }
        
        public override bool XW
        {
            get { return true; }
        }
        
        public override bool KW
        {
            get { return true; }
        }
        
        public override bool SW
        {
            get { return true; }
        }

        public override GameObject YW
        {
            get
            {
                return VR.gameObject;
            }
        }
        
        public override QER LW
        {
            get { return QER.Basic; }
        }

        public override void NC()
        {
            VR.UR(this);
            YW.SetActive(true);
        }

        public override void VC()
        {
            YW.SetActive(false);
        }
        
        [UsedImplicitlyAttribute]
        private void Start()
        {
            // LU depends on roomManager, so Start must have run before LU is called.
            roomManager = Registry.Get<TER>();
        }
        
        /// <summary>
        /// Leaves through roomManager.ResumeParent, the same call the lottery uses for closing.
        /// </summary>
        public void LU()
        {
            roomManager.ResumeParent();
        }
    }
}
