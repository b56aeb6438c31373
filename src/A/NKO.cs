/*
 * Controls the leaderboard screen: ZN passes itself to the ZO view and activates TP, AN
 * deactivates it, and OS forwards to screenManager.BZ. screenManager is assigned in Start, so OS
 * relies on Start having run.
 */
namespace A
{
    using JetBrains.Annotations;

    public sealed class NKO : GWO
    {
        public VCY ZO;

        /// <summary>Object responsible of shifting between screens.</summary>
        private HWO screenManager;

        public override string UP
        {
            get { return "Leaderboard"; }
        }

        public override bool QP
        {
            get { return true; }
        }

        public override bool ON
        {
            get { return true; }
        }

        public override bool BP
        {
            get { return true; }
        }

        public override UnityEngine.GameObject TP
        {
            get { return ZO.gameObject; }
        }

        public override LWO YN
        {
            get { return LWO.I; }
        }

        public override void ZN()
        {
            ZO.DO(this);
            TP.SetActive(true);
        }

        public override void AN()
        {
            TP.SetActive(false);
        }

        [UsedImplicitlyAttribute]
        private void Start()
        {
            screenManager = JZY.CO<HWO>();
        }

        /// <summary>
        /// Forwards to screenManager.BZ, the same call VKO.DA makes when ZO.GY is false.
        /// </summary>
        public void OS()
        {
            screenManager.BZ();
        }
    }
}
