/*
 * Fills one shop cell from a DXO product through AO: the price and count labels, their colour, and
 * the product and background sprites.
 */
using A;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class JOY : MonoBehaviour, HPY<DXO>
    {
        public YNY Z;
        public YNY I;
        public Image CO;
        public Image OO;
        public YNY YO;
        public Button ZO;

        private static readonly Color PO = new Color32(r: 226, g: 254, b: 71, a: 255);
        private static readonly Color NO = new Color32(r: 255, g: 226, b: 57, a: 255);

        public void AO(DXO product)
        {
            // An EO of zero or below marks a bonus cell that shows IO in the PO colour; otherwise
            // EO shows in NO, so EO 0 and IO 50 shows 50 in PO.
            var bonus = product.EO <= 0;
            Z.AY = UUO.TY(bonus ? product.IO : product.EO);
            Z.color = bonus ? PO : NO;
            I.gameObject.SetActive(value: product.BO > 0);
            I.AY = UUO.TY(product.BO);
            YO.AY = product.ZZ;
            OO.sprite = product.FO;
            OO.SetNativeSize();
            var t = OO.transform;
            t.localPosition = product.UO * t.localScale.x;
            CO.sprite = product.TO;
        }
    }
}
