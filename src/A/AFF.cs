/*
 * Animates reward counts into capacity bars. ZC fades an icon in after a delay, then in one
 * interpolation drives the icon's count and a Slider from a start value to a final one, pulsing
 * the bar icon when capacity is reached. Bar values travel in the nested MAF record, and MC writes
 * every Slider, recolouring its fill and toggling a full indicator. ShowFinalState writes the same
 * end state the animation reaches and is handed to TaskObject.Current.XA before any waiting.
 */
using System;
using System.Collections;
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public abstract class AFF : MonoBehaviour
    {
        /// <summary>
        /// Bar parameters for ZC: Z is the start value, KA the capacity first counted against, AA
        /// the final value, FA the final capacity, IA the icon that pulses and JA the full
        /// indicator passed to MC.
        /// </summary>
        protected sealed class MAF
        {
            public Slider I;

            public int Z;

            public int KA;

            public int AA;

            public int FA;

            public YGA IA;

            public GameObject JA;
        }

        [SerializeField]
        [UsedImplicitly]
        private Material IE;

        [UsedImplicitly]
        [SerializeField]
        [SoundGroup]
        private string JE;

        [UsedImplicitly]
        [SerializeField]
        private AnimationCurve EE;

        protected IEnumerator ZC(YGA icon, float delay, int amount, string soundGroup, MAF bar)
        {
            if (amount == 0)
            {
                yield break;
            }
            TaskObject.Current.XA(() => this.ShowFinalState(icon, amount, bar));
            if (soundGroup != null)
            {
                PlaySoundResult sound = MasterAudio.PlaySound(soundGroup, 1f, default(float?), 0f, null, false, false);
                TaskObject.Current.XA(() => sound.ActingVariation.Stop(false));
            }
            CanvasGroup canvasGroup = icon.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 0f;
            yield return new OLA(delay);
            yield return TaskObject.LA(0.4f, alpha => canvasGroup.alpha = alpha);
            // Count-up takes 0.1 s per unit, capped at 2 s: 5 units take 0.5 s, and 50 units take
            // 2 s.
            float duration = Mathf.Min(2f, 0.1f * (float)amount);
            // When both capacities match, the bar lerps from Z to AA against one maximum; BAF
            // builds every MAF this way.
            bool startsAtCapacity = bar.KA == bar.FA;
            int untilFirstCapacity = bar.KA - bar.Z;
            int total = untilFirstCapacity + bar.AA;
            bool pulsed = false;
            Action<float> pulse = time => bar.IA.ZEF.localScale = Vector3.one * (1f + this.EE.Evaluate(time));
            yield return TaskObject.LA(duration, progress =>
            {
                icon.KCF((int)Mathf.Lerp(0f, (float)amount, progress), false, false);
                if (startsAtCapacity)
                {
                    float value = Mathf.Lerp((float)bar.Z, (float)bar.AA, progress);
                    this.MC(bar.I, value, (float)bar.FA, bar.IA, bar.JA);
                    // Approximately compares against FA, so the pulse fires only when the lerped
                    // value lands on capacity, and pulsed limits it to one per run.
                    if (Mathf.Approximately(value, (float)bar.FA) && !pulsed)
                    {
                        pulsed = true;
                        MXF.Z(this, TaskObject.LA(0.2f, pulse), new TaskTag[0]);
                    }
                }
                else
                {
                    // Counts through the rest of the first capacity and then the final value. With
                    // Z=80, KA=100, AA=30 and FA=200, total is 50: counted 10 shows 90/100, and
                    // counted 35 shows 15/200.
                    float counted = Mathf.Lerp(0f, (float)total, progress);
                    if (counted < (float)untilFirstCapacity)
                    {
                        this.MC(bar.I, (float)bar.Z + counted, (float)bar.KA, bar.IA, bar.JA);
                    }
                    else
                    {
                        if (!pulsed)
                        {
                            pulsed = true;
                            MasterAudio.PlaySoundAndForget(this.JE, 1f, default(float?), 0f, null);
                            MXF.Z(this, TaskObject.LA(0.2f, pulse), new TaskTag[0]);
                        }
                        this.MC(bar.I, counted - (float)untilFirstCapacity, (float)bar.FA, bar.IA, bar.JA);
                    }
                }
            });
        }

        private void ShowFinalState(YGA icon, int amount, MAF bar)
        {
            CanvasGroup canvasGroup = icon.GetComponent<CanvasGroup>();
            canvasGroup.alpha = 1f;
            icon.KCF(amount, false, false);
            this.MC(bar.I, (float)bar.AA, (float)bar.FA, bar.IA, bar.JA);
            bar.IA.ZEF.localScale = Vector3.one;
        }

        protected void MC(Slider slider, float value, float maxValue, YGA icon = null, GameObject fullIndicator = null)
        {
            // maxValue is set before value, so the Slider clamps it to the new maximum; isFull is
            // read after both are set.
            slider.maxValue = maxValue;
            slider.value = value;
            // A value of 120 against a max of 100 is clamped to 100, so the bar counts as full and
            // turns red.
            bool isFull = slider.value >= slider.maxValue;
            if (isFull)
            {
                slider.value = slider.maxValue;
            }
            if (fullIndicator != null)
            {
                // Needs a child named Fill with an Image whenever an indicator is passed.
                Image fill = slider.transform.Find("Fill").GetComponent<Image>();
                fill.color = isFull ? new Color(0.8f, 0f, 0f, 1f) : new Color(0.08627451f, 0.88235295f, 0.09019608f, 1f);
                fullIndicator.SetActive(isFull);
                if (icon != null)
                {
                    icon.FCF(isFull ? this.IE : null);
                }
            }
        }
    }
}
