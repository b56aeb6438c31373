/*
 * Holds the session data, race result and time passed in through CP, and XA uses them to set up
 * and show the view FV, while ZA hides it. XA reads GameSessionData.HV first, so CP must run
 * before XA or that read throws a NullReferenceException. For SessionType.I, XA hands XF and
 * raceResult.I to GVN.I and passes the time and result to FV.FN. VH and NH forward to the ELV
 * fetched in Start.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class FDV : ALV
    {
        public XBN FV;

        private ELV roomManager;
        private FCV raceResult;
        private float raceTime;
        private DXV gameSessionData;

        public DXV GameSessionData { get { return gameSessionData; } private set { gameSessionData = value; } }

        public FDV() {}

        public event Action<int> XF;

        public override string PA => @"Results";
        public override GameObject EA => FV.gameObject;

        public override bool RA => true;
        public override bool QA => false;
        public override bool LA => true;

        public override YLV DA => YLV.BV;

        public override void XA()
        {
            SessionType a = GameSessionData.HV;
            switch (a)
            {
                case SessionType.I:
                    {
                        GVN.I(XF, raceResult.I);
                        FV.FN(this, raceTime, raceResult);
                        break;
                    }
                default:
                    // Any session type other than SessionType.I stops here, before FV's game
                    // object is activated.
                    throw new Exception("Entered QuickRaceResults but sessionType was: " + GameSessionData.HV);
            }

            FV.gameObject.SetActive(true);
        }

        public override void ZA()
        {
            FV.gameObject.SetActive(false);
        }

        [UsedImplicitly]private void Start()
        {
            roomManager = GNN.BV<ELV>();
        }

        public void CP(DXV a, FCV b, float c)
        {
            GameSessionData = a;
            raceResult = b;
            raceTime = c;
        }

        public void VH(int a, int b, Action c)
        {
            roomManager.IF(a, b, c);
        }

        public void NH()
        {
            roomManager.XN();
        }
    }
}
