/*
 * Fills one entry from a UBR, setting its amounts, label and two sprites.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class PRA : MonoBehaviour, QWA<UBR>
    {
        public ACA I;
        public ACA Z;
        public Image NR;
        public Image RR;
        public ACA AR;
        public Button VR;

        private static readonly Color WR = new Color32(226, 254, 71, 255);
        private static readonly Color JR = new Color32(255, 226, 57, byte.MaxValue);

        public void OR(UBR data)
        {
            // When NA is zero or less, the entry shows RA in the WR color instead of NA in the JR
            // color.
            var primaryEmpty = data.NA <= 0L;

            I.GA = (primaryEmpty ? data.RA : data.NA).HA();
            I.color = (primaryEmpty ? WR : JR);

            Z.gameObject.SetActive(data.LR > 0);
            Z.GA = data.LR.HA();

            AR.GA = data.WV;
            RR.sprite = data.XR;
            RR.SetNativeSize();

            var t = RR.transform;
            // ZR is scaled by the icon's x scale, so ZR (10, 0) at scale 0.5 places the icon at
            // (5, 0).
            t.localPosition = data.ZR * t.localScale.x;

            NR.sprite = data.SR;
        }
    }
}
