/*
 * Drives a QOY meter from a count out of 12 plus a mix count. It can flash the empty and mix
 * colours towards white, and RO switches it to a highlighted look.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class TOY : MonoBehaviour
    {
        public Graphic I;
        public Color CO;
        public Color OO;
        public Color YO;
        private int value;
        private int mixCount;

        [Range(min: 0, max: 12)]
        public int NO;
        public QOY AO;
        public AnimationCurve VO;

        public void DO(int amount, int mix, bool tween = false)
        {
            value = amount;
            mixCount = mix;

            // The tween reads value and mixCount later, so they are stored first.
            if (tween)
            {
                TweenColors();
                return;
            }

            UpdateColors(v: amount, full: CO, mix: YO, empty: OO);
        }

        private void UpdateColors(int v, Color full, Color mix, Color empty)
        {
            // 12 matches the range of NO; an amount of 6 gives YO .5.
            AO.YO = v / 12f;
            AO.ZO = mixCount;

            UpdateColors(full: full, mix: mix, empty: empty);
        }

        private void UpdateColors(Color full, Color mix, Color empty)
        {
            AO.color = empty;
            AO.PO = full;
            AO.NO = mix;
            AO.SetVerticesDirty();
        }

        private void TweenColors()
        {
            this.IA(.6f, delegate (float t)
                {
                    var tValue = VO.Evaluate(time: t);
                    var c1 = Color.Lerp(a: OO, b: Color.white, t: tValue);
                    var c2 = Color.Lerp(a: YO, b: Color.white, t: tValue);

                    // In the first half only the colours change, so the old fill stays; from t .5
                    // on, value and mixCount are applied.
                    if (t < .5f)
                    {
                        UpdateColors(full: CO, mix: c2, empty: c1);
                    }
                    else
                    {
                        UpdateColors(v: value, full: CO, mix: c2, empty: c1);
                    }
                });
        }

        public void RO(bool highlighted, float brightness)
        {
            var full = highlighted ? Color.white * brightness : CO;
            var empty = highlighted ? Color.black : OO;
            // Scaling white by brightness scales alpha too, so alpha is reset to opaque.
            full.a = 1;
            I.color = highlighted ? full : Color.white;
            UpdateColors(v: value, full: full, mix: YO, empty: empty);
        }
    }
}
