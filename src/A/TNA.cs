/*
 * Plays a delayed reveal animation for one GTR item. TO must run first: it sets DR's sprite and
 * EC.OR from item.I and stores the start delay that Animate waits on. AU, or DO through the RLR
 * override, then starts Animate as a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class TNA : RLR
    {
        public Image GR;
        public Image DR;
        public CanvasGroup QC;
        public LFR EC;
        public Transform TC;
        public Transform PC;
        private readonly Vector3 targetOffset = new Vector3(50f, 78f, 0f);
        private float delay;

        /// <summary>
        /// Waits, fades GR, then over 0.4 s moves TC and shrinks PC to 0.715. Over 0.2 s it fades
        /// and shrinks QC, then resumes the parent activity.
        /// </summary>
        private IEnumerator Animate()
        {
            // WaitForSeconds follows scaled time, while the fade below passes ignoreTimeScale as
            // true.
            yield return new WaitForSeconds(delay);

            GR.CrossFadeAlpha(0f, 0.2f, true);

            yield return ChameleonUtil.IA(this, 0.4f, delegate(float f)
            {
                // Vector3.Lerp clamps f to 0..1; at f = 0.5, TC sits at (25, 39, 0) and PC at
                // scale 0.8575.
                TC.localPosition = Vector3.Lerp(Vector3.zero, targetOffset, f);
                PC.localScale = Vector3.Lerp(Vector3.one, Vector3.one * 0.715f, f);
            });

            yield return ChameleonUtil.IA(this, 0.2f, delegate(float f)
            {
                QC.alpha = 1f - f;
                QC.transform.localScale = Vector3.one * (1f - f);
            });

            Registry.Get<TER>().ResumeParent();
        }

        public void TO(GTR item, float startDelay, bool variant)
        {
            DR.sprite = item.I.FA(variant);
            EC.OR = item.I.HA(variant);

            delay = startDelay;
        }

        public void AU()
        {
            StartCoroutine(Animate());
        }

        public override void DO()
        {
            AU();
        }
    }
}
