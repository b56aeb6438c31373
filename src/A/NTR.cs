using System;
using UnityEngine;
using P31.Meter.LoadScripts;

namespace A
{
    /// <summary>
    /// The race screen and the local player's race state the overlay shows: speed (ZO), moves left
    /// (SO), own and rival positions (FO, KO), laps done (HO), spectators (AG).
    /// </summary>
    public sealed class NTR : DER
    {
        public override string BW => "Gameplay";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public float ZO;
        public int SO;
        public Vector3? FO;
        public Vector3 KO;
        public bool LO;
        public int HO;
        public bool VG;
        public bool WG;
        public SessionType RG;
        public int AG;
        public Camera NG;
        public bool ShowAds;
        public bool ShowBird;

        public event Action<bool> OV;

        public void SetShowAds(bool showAds)
        {
            ShowAds = showAds;
        }

        public void LeaveIfSure(bool sure)
        {
        }

        public void OnPurchaseCompleted()
        {
        }

        public void OG()
        {
        }

        public void GG(bool spectating)
        {
        }

        public void BG()
        {
        }

        public void YG()
        {
        }
    }
}
