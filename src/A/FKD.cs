/*
 * Button view configured from a QGD bundle of label, callback and color. DD applies the label and
 * color and keeps the bundle, and BD clears the button's click listeners.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class FKD : MonoBehaviour
    {
        public MNN I;
        public Button Z;
        private FKD.QGD options;

        public void DD(FKD.QGD options)
        {
            this.I.EN(options.I);
            this.options = options;
            // Needs an AQD component on the same GameObject; without one GetComponent yields null
            // and this call throws.
            this.GetComponent<AQD>().AD(options.FD);
        }

        public void BD()
        {
            this.Z.onClick.RemoveAllListeners();
        }

        public sealed class QGD
        {
            public IHD I;
            public System.Action Z;
            public ButtonColor FD;

            public QGD(IHD label, System.Action action, ButtonColor color = ButtonColor.Z)
            {
                this.I = label;
                this.Z = action;
                this.FD = color;
            }
        }
    }
}
