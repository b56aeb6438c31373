/*
 * Drives the lottery screen. DB binds the ELD view to the managers resolved in Start, VB calls
 * ND.LN, and config updates go straight to ND.ZN. QE and FW read prize values from the config and
 * from dataManager, and DW decides whether to show the lottery bet speech.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class YZD : GID
    {
        public ELD ND;

        public override string PV {
            get {
                return "Lottery";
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
                return true;
            }
        }

        public override bool LV {
            get {
                return true;
            }
        }

        public override LID QV {
            get {
                return LID.Z;
            }
        }

        public override void DB()
        {
            ND.NV(this, screenManager, progressManager, sessionTracker, dataManager, configManager);
            ND.gameObject.SetActive(true);
        }

        public override void VB()
        {
            ND.LN();
        }

        public override void BB()
        {
            ND.gameObject.SetActive(false);
        }

        USD dataManager;
        GUD configManager;
        FZD screenManager;
        QZD progressManager;
        PSD sessionTracker;

        [UsedImplicitly]
        void Start()
        {
            configManager = QFN.FD<GUD>();
            dataManager = QFN.FD<USD>();
            screenManager = QFN.FD<FZD>();
            progressManager = QFN.FD<QZD>();
            sessionTracker = QFN.FD<PSD>();

            // The view method is subscribed directly, so ND must already be assigned when Start
            // runs.
            configManager.VD += ND.ZN;
        }

        public void LE()
        {
            // Leaving through screenManager.MV is blocked while ND.TN is true.
            if (ND.TN)
            {
                return;
            }

            screenManager.MV();
        }

        /// <summary>
        /// Returns the sum of all prize pools amount at time of generating the pool. Used as prize helper.
        /// </summary>
        public int QE(int index)
        {
            return configManager.FD.TD.I[index];
        }

        /// <summary>
        /// Returns a PrizeSummary object with insights at that time, containing either a pool tag, or a string message, or a IUD object.
        /// </summary>
        public WZD FW(int index, bool reveal)
        {
            return dataManager.XV(index, reveal);
        }

        public void DW(Action onClose)
        {
            // Skips the speech if LB reports LotteryBet, if dataManager.RN is below the configured
            // TD.VD (for example 3 against 5), or if the config lists exactly one prize pool;
            // after that, JE must also return true. When any check fails, onClose is never passed
            // on, so the caller's callback does not run.
            if (dataManager.LB("LotteryBet") || dataManager.RN < configManager.FD.TD.VD || configManager.FD.TD.I.Count == 1)
            {
                return;
            }

            if (!dataManager.JE())
            {
                return;
            }

            screenManager.SN(new IHD("speech.lotterybet"), true, true, onClose);
        }
    }
}
