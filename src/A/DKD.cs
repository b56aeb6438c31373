/*
 * Base behaviour whose XN, MN and ON dependencies are looked up on the first PW call, so PW must
 * run before WW or SW use them; subclasses such as PGD share these protected fields.
 */
using UnityEngine;

namespace A
{
    public class DKD : MonoBehaviour
    {
        protected VZD TN;
        protected QZD XN;
        protected FZD MN;
        protected GUD ON;

        public virtual void WW()
        {
            this.SW();
        }

        public void PW(VZD owner)
        {
            // ON serves as the "already loaded" check. The three QFN.FD lookups run only on the
            // first call, while TN is replaced on every call.
            if (this.ON == null)
            {
                this.XN = QFN.FD<QZD>();
                this.MN = QFN.FD<FZD>();
                this.ON = QFN.FD<GUD>();
            }

            this.TN = owner;
        }

        protected void SW()
        {
            this.XN.RD(SoundType.FN);
            this.MN.MV();
        }
    }
}
