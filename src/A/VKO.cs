/*
 * Controls the lottery screen: ZN hands the services to the ZO view and shows it, and the other
 * public methods answer lottery queries from config and player data. While ZO.GY is true, IP
 * reports true and DA does nothing. Start must run before ZN, because the services are assigned
 * there.
 */
namespace A
{
    using JetBrains.Annotations;

    public sealed class VKO : GWO
    {
        public UCY ZO;

        private NMO player;
        private TJO config;

        /// <summary>Object responsible of shifting between screens.</summary>
        private HWO screenManager;
        private MKO viewService;
        private SMO sessionService;
      
        public override string UP
        {
            get { return "Lottery"; }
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

        public override bool IP
        {
            get
            {
                if (ZO.GY)
                    return true;

                return base.IP;
            }
        }

        public override void ZN()
        {
            ZO.OZ(this, screenManager, viewService, sessionService, player, config, sessionService);
            ZO.gameObject.SetActive(true);
        }

        public override void NN()
        {
            ZO.BY();
        }

        public override void AN()
        {
            ZO.gameObject.SetActive(false);
        }

        public void DA()
        {
            if (ZO.GY)
                return;

            screenManager.BZ();
        }

        [UsedImplicitlyAttribute]
        private void Start()
        {
            config = JZY.CO<TJO>();
            player = JZY.CO<NMO>();
            screenManager = JZY.CO<HWO>();
            viewService = JZY.CO<MKO>();
            sessionService = JZY.CO<SMO>();
            // Config changes are routed straight to ZO.WY, so ZO must already be set when Start
            // runs or creating the handler throws.
            config.ZO += ZO.WY;
        }

        public int YS(int index)
        {
            // Returns the entry at index in config.CO.KO.Z, and the index is not range checked
            // here.
            return config.CO.KO.Z[index];
        }

        public AKO ZS(int i)
        {
            return player.TZ(i);
        }

        public bool PS()
        {
            // Any one of four conditions blocks the bet: player.JN for LotteryBet is true, BY is
            // below KO.OO, KO.Z holds exactly one entry, or player.SA(0) is false. With BY 3 and
            // KO.OO 5 the result is false.
            if (player.JN("LotteryBet") || player.BY < config.CO.KO.OO || config.CO.KO.Z.Count == 1
                || !player.SA(0))
                return false;

            return true;
        }

        public bool NS(int i)
        {
            return player.UZ(i);
        }
    }
}
