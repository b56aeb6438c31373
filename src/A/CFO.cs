using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class CFO : MonoBehaviour
    {
        [UsedImplicitly]
        private void Awake()
        {
            this.defaultDistance = this.ComputeDefaultDistance();
        }

        public void LO(float a)
        {
            this.transitionDuration = a;
            this.transitionTime = 0f;
            this.transitionStart = base.transform.position;
        }

        public void RO()
        {
            this.zoomedIn = true;
            // A timer already at YO skips the animation, and the direct Update call places the
            // camera in the same frame.
            this.zoomTimer = this.YO;
            this.Update();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (this.Z == null)
            {
                return;
            }
            float num = this.CurrentDistance();
            float num2 = num / this.defaultDistance;
            Vector3 vector = new Vector3(this.Z.position.x, this.Z.position.y, -num) + (Vector3)this.I * num2;
            if (this.PO)
            {
                // Mathf.Lerp clamps its fraction, so once the depth reaches the default the y
                // position is simply I.y.
                vector.y = Mathf.Lerp(this.Z.position.y, this.I.y, num2);
            }
            // After LO(0) this test fails at once, so the camera snaps without a blend.
            if (this.transitionTime < this.transitionDuration)
            {
                float b = (float) CPY.get_AO().get_DO();
                // Each step is capped at 0.1 so one large value cannot skip most of the blend.
                this.transitionTime += Mathf.Min(b, 0.1f);
                base.transform.position = Vector3.Lerp(this.transitionStart, vector, this.CO.Evaluate(this.transitionTime / this.transitionDuration));
            }
            else
            {
                base.transform.position = vector;
            }
        }

        private float ComputeDefaultDistance()
        {
            Vector3 direction = base.GetComponent<Camera>().ViewportPointToRay(new Vector3(1f, 0.5f, 0f)).direction;
            // For a camera facing along z, this is the depth at which the right viewport edge lies
            // OO/2 from centre, so a width of OO fills the view; a slope of 0.5 and OO of 70 give
            // 70 before the TXO.LO factor.
            float num = this.OO * 0.5f * direction.z / direction.x;
            return num * TXO.LO;
        }

        private float CurrentDistance()
        {
            if (this.zoomTimer < this.YO)
            {
                // The fraction is taken before the timer advances, so the first frame of a zoom
                // returns the starting depth.
                float num = this.zoomTimer / this.YO;
                this.zoomTimer += (float) CPY.get_AO().get_DO();
                return Mathf.Lerp((float)this.defaultDistance, this.ZO, this.zoomedIn ? num : (1f - num));
            }
            return this.zoomedIn ? this.ZO : (float)this.defaultDistance;
        }

        public void KO()
        {
            this.zoomedIn = false;
            // Zooming out uses 1 minus the fraction, easing from ZO back to the default.
            this.zoomTimer = 0f;
            this.Update();
        }

        public void JO()
        {
            // Calling this while already zoomed in leaves a running animation untouched.
            if (!this.zoomedIn)
            {
                this.zoomedIn = true;
                this.zoomTimer = 0f;
            }
        }
        public Transform Z;

        [UsedImplicitly]
        public Vector2 I;

        [UsedImplicitly]
        public AnimationCurve CO;

        [UsedImplicitly]
        public float OO = 70f;

        public bool PO;

        public float YO = 1f;

        public float ZO = 10f;

        private Vector3 transitionStart;

        private float transitionTime;

        private float transitionDuration;

        private float defaultDistance;

        private bool zoomedIn;

        private float zoomTimer;
    }
}
