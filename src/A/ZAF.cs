/*
 * Fills a row with an icon, a localized title, plain text and a click action; FA only assigns
 * these four values, overwriting any earlier click action on I, and keeps no state.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class ZAF : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private XHA I;

        [UsedImplicitly]
        [SerializeField]
        private Image Z;

        [UsedImplicitly]
        [SerializeField]
        private AYA KA;

        [UsedImplicitly]
        [SerializeField]
        private AYA AA;

        public void FA(Sprite icon, EQF title, string text, Action onClick)
        {
            this.Z.sprite = icon;
            this.KA.VF(title);
            this.AA.KI(text);
            this.I.LF = onClick;
        }
    }
}
