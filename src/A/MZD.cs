using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Reconnect screen: runs a timer and, if it expires, asks the data manager to recover
    /// purchases.
    /// </summary>
    public sealed class MZD : GID
    {
        [UsedImplicitlyAttribute]
        public CLD ND;

        public override string PV {
            get {
                return "Reconnect";
            }
        }

        public override GameObject SV {
            get {
                return ND.gameObject;
            }
        }  

        public override bool CV {
            get {
                return false;
            }
        }

        public override bool GV {
            get {
                return false;
            }
        }

        public override LID QV {
            get {
                return LID.FD;
            }
        }

        /// <summary>
        /// Process a reconnection by calling the ReconnectTimer method.
        /// If timeout is reached retryPurchases flag tells the app if the last purchases should be processed again or should be programmed a recovery process.
        /// </summary>
        public void IW(int seconds, bool retryPurchases)
        {
            // Stored before the timer starts, so the timeout callback reads the flag for this
            // attempt.
            retryPurchasesOnTimeout = retryPurchases;
            
            ND.VD(seconds, OnReconnectTimeout);
        }

        public override void DB()
        {
            ND.gameObject.SetActive(true);
        }

        void OnReconnectTimeout()
        {
            dataManager.FV(retryPurchasesOnTimeout);
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        USD dataManager;
        bool retryPurchasesOnTimeout;

        [UsedImplicitly]
        void Start()
        {
            dataManager = QFN.FD<USD>();
        }
    }
}
