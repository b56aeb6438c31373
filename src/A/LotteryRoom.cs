/*
 * Defines GTR, a lottery prize built through two factories, and UTR, a DER screen that drives the
 * XNA view VR. AR makes a prize of type Z that holds a coin amount in Z. VR makes a prize of type
 * NR that holds a DPR and a duplicate flag. Neither factory produces type I. UTR reads bet entries
 * from settings.NR.TR and prize data from player, and it blocks leaving while VR.DA is set.
 */
using JetBrains.Annotations;
using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
    public sealed class GTR
    {
        public DPR I;
        public int Z;

        private LotteryPrizeType prizeType;
        private bool duplicate;

        /// <summary>
        /// The constructor is private, so prizes come only from AR and VR, which set PrizeType and
        /// Duplicate through their private setters.
        /// </summary>
        private GTR()
        {
        }

        public LotteryPrizeType PrizeType
        {
            get { return prizeType; }
            private set { prizeType = value; }
        }

        public bool Duplicate
        {
            get { return duplicate; }
            private set { duplicate = value;}
        }
        
        public static GTR AR(int coins)
        {
            return new GTR
            {
                PrizeType = LotteryPrizeType.Z,
                Z = coins
            };
        }

        public static GTR VR(DPR vehicle, bool duplicate)
        {
            return new GTR
            {
                PrizeType = LotteryPrizeType.NR,
                I = vehicle,
                Duplicate = duplicate,
            };
        }

        public enum LotteryPrizeType
        {
            I,
            Z,
            NR,
        }
    }
    
    
    
    
    public sealed partial class UTR : DER
    {
        public XNA VR;
        private OHR player;
        private SPR settings;
        private TER roomManager;
        private FTR gameManager;
        private IHR raceSession;

        public override string BW
        {
            get { return "Lottery"; }
        }

        public override GameObject YW
        {
            get
            {
                return VR.gameObject;
            }
        }
        
        public override bool XW
        {
            get { return true; }
        }
        
        public override bool SW
        {
            get { return true; }
        }
        
        public override bool KW
        {
            get { return true; }
        }

        public override QER LW
        {
            get { return QER.Basic; }
        }
        
        /// <summary>
        /// FW is forced to true while VR.DA is true; otherwise the base value is used.
        /// </summary>
        public override bool FW
        {
            get
            {
                if (VR.DA) return true;
                return base.FW;
            }
        }

        public override void NC()
        {
            VR.VV(this, roomManager, gameManager, raceSession, player, settings, raceSession);
            VR.gameObject.SetActive(true);
        }

        public override void AC()
        {
            VR.LA();
        }
        
        public override void VC()
        {
            VR.gameObject.SetActive(false);
        }

        /// <summary>
        /// Does nothing while VR.DA is true; otherwise it calls roomManager.ResumeParent.
        /// </summary>
        public void OJ()
        {
            if (VR.DA) return;
            roomManager.ResumeParent();
        }
        
        [UsedImplicitlyAttribute]
        private void Start()
        {
            settings = Registry.Get<SPR>();
            player = Registry.Get<OHR>();
            roomManager = Registry.Get<TER>();
            gameManager = Registry.Get<FTR>();
            raceSession = Registry.Get<IHR>();
            // VR.PA is subscribed to settings.VR here and is not unsubscribed in this class.
            settings.VR += VR.PA;
        }
        
        /// <summary>
        /// Reads from settings.NR.TR.I, the same collection whose Count VM checks.
        /// </summary>
        public int NM(int index)
        {
            return settings.NR.TR.I[index];
        }

        public GTR AM(int index)
        {
            return player.HV(index);
        }

        /// <summary>
        /// Returns false when "LotteryBet" is already marked, when player.LA is below
        /// settings.NR.TR.RR, when settings.NR.TR.I has exactly one entry, or when player.DJ(0) is
        /// false. For example, LA of 40 against an RR of 50 gives false.
        /// </summary>
        public bool VM()
        {
            if (player.TC("LotteryBet") || player.LA < settings.NR.TR.RR || settings.NR.TR.I.Count == 1 || !player.DJ(0)) return false;
            return true;
        }

        public bool WM(int index)
        {
            return player.SV(index);
        }
    }
}
