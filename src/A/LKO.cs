/*
 * Controls the tier selection screen and decides, when a tier is chosen, whether a race can start.
 * An event from screenManager.LO sets tiersChanged, which the next ZN or NN passes to the ZO view
 * and then clears, so the view learns of each change once. Config changes only raise the public CP
 * flag. Start must run before ZN, because ZN uses the services Start assigns.
 */
namespace A
{
    using JetBrains.Annotations;

    public sealed class LKO : GWO
    {
        public DOY ZO;

        /// <summary>Object responsible of shifting between screens.</summary>
        private HWO screenManager;
        private TJO config;
        private NMO player;
        private SMO sessionService;
        private RQO energyService;

        public bool CP;
        private bool tiersChanged;
        private bool firstShow = true;

        public override string UP
        {
            get { return "TierSelection"; }
        }

        public override UnityEngine.GameObject TP
        {
            get { return ZO.gameObject; }
        }

        public override bool QP
        {
            get { return true; }
        }

        public override bool BP
        {
            get { return true; }
        }
        
        public override bool ON
        {
            get { return true; }
        }

        public override LWO YN
        {
            get { return LWO.I; }
        }

        public override void ZN()
        {
            VWO.OO(VWO.Category.Gameplay, "Career");

            ZO.IO(this, player, config, tiersChanged);
            ZO.gameObject.SetActive(true);
            sessionService.IO();

            firstShow = false;
            tiersChanged = false;
        }

        public override void NN()
        {
            ZO.OY(tiersChanged);
            firstShow = false;
            tiersChanged = false;
        }

        public override void AN()
        {
            ZO.gameObject.SetActive(false);
        }

        [UsedImplicitlyAttribute]
        private void Start()
        {
            screenManager = JZY.CO<HWO>();
            config = JZY.CO<TJO>();
            sessionService = JZY.CO<SMO>();
            player = JZY.CO<NMO>();
            energyService = JZY.CO<RQO>();
            config.ZO += OnConfigChanged;
            screenManager.LO.HP += OnTiersChanged;
        }

        public void BA(string a)
        {
            RXO tier = config.CO.SO[a];
            var currentItem = screenManager.AO.DN;
            var currentState = screenManager.VO.ZL;
            var entryCheck = screenManager.DO.WL(tier, currentItem, currentState);
            if (entryCheck == null)
            {
                // The warning is logged only when TXO.ZY is true, and the null case takes no other
                // action.
                if (TXO.ZY)
                    UnityEngine.Debug.LogWarning("Cannot enter race, active race found!");
            }
            else if (!entryCheck.Z)
            {
                screenManager.EZ(WKO.ShopSection.Z);
                if (TXO.ZY)
                    UnityEngine.Debug.LogWarning("Cannot enter race due to insufficient funds!");
            }
            else if (!entryCheck.I)
            {
                screenManager.DZ(config.CO.HO, energyService);
                if (TXO.ZY)
                    UnityEngine.Debug.LogWarning("Cannot enter race, out of energy!");
            }
            else
            {
                screenManager.UY();
            }
        }

        private void OnConfigChanged()
        {
            CP = true;
        }

        private void OnTiersChanged()
        {
            tiersChanged = true;
        }
    }
}
