/*
 * Base for screens that share three services. DB fetches them from EDZ on its first call and
 * stores the JIE passed in. BU goes through KB, which plays a tap sound and calls CD.SD. LU and NU
 * are empty hooks.
 */
using UnityEngine;

namespace A
{
    public class TVE : UnityEngine.MonoBehaviour
    {
        protected JIE KD;
        protected TJE GD;
        protected OIE CD;
        protected XXE UD;
        public virtual void BU()
        {
            this.KB();
            return;
        }
        public void DB(JIE a)
        {
            // UD doubles as the first-call check.
            var flag = this.UD == null;
            if (flag)
            {
                this.GD = EDZ.HE<TJE>();
                this.CD = EDZ.HE<OIE>();
                this.UD = EDZ.HE<XXE>();
            }
            this.KD = a;
            return;
        }
        protected void KB()
        {
            // GD and CD are set only by DB, so DB must run before BU or KB.
            this.GD.XE(SoundType.Tap, null);
            this.CD.SD();
            return;
        }
        public virtual void LU()
        {
            return;
        }
        public virtual void NU()
        {
            return;
        }
    }
}
