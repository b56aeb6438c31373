/*
 * Binds a button to a QVE descriptor. EE passes the descriptor's label to Z.KZ, keeps the
 * descriptor in item, and sends its color to the IEZ component on the same object. KE removes the
 * button's click listeners.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class MVE : UnityEngine.MonoBehaviour
    {
        public WKZ Z;
        public UnityEngine.UI.Button I;
        private MVE.QVE item;
        public void EE(MVE.QVE a)
        {
            this.Z.KZ(a.Z);
            this.item = a;
            base.GetComponent<IEZ>().BE(a.HE);
            return;
        }
        public void KE()
        {
            this.I.onClick.RemoveAllListeners();
            return;
        }
        public sealed class QVE
        {
            public WTE Z;
            public Action I;
            public ButtonColor HE;
            /// <summary>
            /// The color falls back to ButtonColor.I when none is given.
            /// </summary>
            public QVE(WTE label, Action onClick, ButtonColor color = ButtonColor.I)
            {
                this.Z = label;
                this.I = onClick;
                this.HE = color;
            }
        }
    }
}
