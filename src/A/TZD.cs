using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class TZD : GID
    {
        public JLD ND;

        public override string PV {
            get {
                return "Results";
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }

        public override bool CV {
            get {
                return true;
            }
        }

        public override bool GV {
            get {
                return false;
            }
        }

        public override bool LV {
            get {
                return true;
            }
        }

        public override LID QV {
            get {
                return LID.FD;
            }
        }

        FZD screenManager;
        LPD tierTracker;

        ESD rewards;
        float raceTime;

        /// <summary>
        /// Raised through FFN.I with rewards.I, only for session type I.
        /// </summary>
        public event Action<int> JN;

        FRD gameSessionData;
        public FRD GameSessionData {
            get {
                return gameSessionData;
            }

            private set {
                gameSessionData = value;
            }
        }

        public override void DB()
        {
            switch (GameSessionData.YD)
            {
                case SessionType.I:
                    FFN.I(JN, rewards.I);
                    ND.VN(this, raceTime, rewards);
                    break;
                case SessionType.Z:
                    ND.VN(this, raceTime, null);
                    break;
            }

            // Runs for every session type, after the switch.
            tierTracker.OD(GameSessionData.FD);

            ND.gameObject.SetActive(true);
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        [UsedImplicitly]
        void Start()
        {
            screenManager = QFN.FD<FZD>();
            tierTracker = QFN.FD<LPD>();
        }

        public void TE(FRD sessionData, ESD raceRewards, float time)
        {
            GameSessionData = sessionData;

            rewards = raceRewards;
            raceTime = time;
        }

        public void AW(int cash, int bonus, Action onComplete)
        {
            screenManager.LN(cash, bonus, onComplete);
        }

        public void TW()
        {
            switch (GameSessionData.YD)
            {
                case SessionType.I:
                    screenManager.XN();
                    break;
                case SessionType.Z:
                    screenManager.TN();
                    break;
            }
        }
    }
}
