/*
 * Defines BDV, a prize record that can only be made through its two factory methods, and VDV, the
 * lottery screen that binds its view FV to the services fetched in Start. VDV answers the view
 * from config and player data: HR indexes config.BV.SV.I, QR and SR forward to playerData, and OR
 * decides whether a bet may go ahead. While FV.HN is true, GI does nothing and SA reports true.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class BDV
    {
        public enum LotteryPrizeType { I, Z, BV }

        public NXV I;
        public int Z;
        public LotteryPrizeType PrizeType { get; private set; }
        public bool Duplicate { get; private set; }

        private BDV() { }

        public static BDV NV(int a)
        {
            return new BDV { PrizeType = LotteryPrizeType.Z, Z = a };
        }
        
        public static BDV FV(NXV a,bool b)
        {
            return new BDV { PrizeType = LotteryPrizeType.BV, I = a, Duplicate = b };
        }
    }

    public sealed class VDV : ALV
    {
        public ABN FV;
        private KCV playerData;
        private QXV config;
        private ELV roomManager;
        private LDV localization;
        private WCV raceSession;

        public VDV(){}

        public override string PA => @"Lottery";
        public override GameObject EA => FV.gameObject;

        public override bool RA => true;
        public override bool QA => true;
        public override bool LA => true;

        public override YLV DA => YLV.Z;

        public override bool SA => FV.HN ? true : base.SA;

        public override void XA()
        {
            FV.FF(this, roomManager, localization, raceSession, playerData, config, raceSession);
            FV.gameObject.SetActive(true);            
        }

        public override void KA()
        {
            FV.JN();
        }

        public override void ZA()
        {
            FV.gameObject.SetActive(false);
        }

        public void GI()
        {
            if (FV.HN)
                return;

            roomManager.CF();
        }

        [UsedImplicitly]private void Start()
        {
            config = GNN.BV<QXV>();
            playerData = GNN.BV<KCV>();
            roomManager = GNN.BV<ELV>();
            localization = GNN.BV<LDV>();
            raceSession = GNN.BV<WCV>();
            config.FV += FV.DN;
        }

        public int HR(int a)
        {
            return config.BV.SV.I[a];
        }
        
        public BDV QR(int a)
        {
            return playerData.KF(a);
        }

        public bool OR()
        {
            // Any one condition returns false: HI("LotteryBet") true, WN below SV.VV, only one
            // entry in SV.I, or IY(0) false. For example, WN 40 against SV.VV 50 blocks the bet.
            if (playerData.HI(@"LotteryBet") || playerData.WN < config.BV.SV.VV || config.BV.SV.I.Count == 1 || !playerData.IY(0))
                return false;
            return true;
        }

        public bool SR(int a)
        {
            return playerData.MF(a);
        }
    }
}
