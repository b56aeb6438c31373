/*
 * Plays reward and deduction feedback. Each public reward method sets a counter on the pages
 * object, picks a burst count and starts AnimateReward, which places an AIO at the origin, aims it
 * at a resource target and runs CountTo twice: first for the label, then for the counter callback.
 * Dependencies arrive through setters registered in Awake and must be set before any public method
 * runs. JO and StopFireworks share the activeFireworks counter, and the four deduction methods
 * show a fading label through ShowDeduction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public sealed class KBO : MonoBehaviour
    {
        public AIO Z;
        public AIO I;
        public AIO CO;
        public AIO OO;
        public AIO YO;

        public List<PIO> ZO;

        /// <summary>
        /// Fireworks from the last JO call that have not yet reported back; StopFireworks runs when
        /// this reaches zero.
        /// </summary>
        private int activeFireworks;

        private MKO sound;
        private ZYY resources;
        private SMO pages;
        private HWO tooltip;

        [UsedImplicitly]
        private void Awake()
        {
            // One setter per dependency type is handed to JZY.ZO; each matching field stays null
            // until its setter runs.
            JZY.ZO<KBO>(this, new XZY[] { XZY.ZO<ZYY>(SetResources), XZY.ZO<SMO>(SetPages), XZY.ZO<MKO>(SetSound), XZY.ZO<HWO>(SetTooltip) });
        }

        public Coroutine GO(int amount, YNY label, Transform origin, float beats, float pauseBeats, bool isLocalPlayer = false, int oldValue = 0, int newValue = -1, bool useToolTipPoints = false)
        {
            // A newValue of -1 means none was given, so the counter target becomes the amount
            // itself.
            if (newValue == -1)
            {
                newValue = amount;
            }

            pages.HO = newValue - oldValue;
            // Example: amount 50, oldValue 100 and newValue 150 set the counter to 50 and offset
            // to 100; offset stays 0 when newValue was defaulted.
            int offset = newValue - amount;

            // adjust number of star bursts depending on the amount earned
            int bursts = Mathf.RoundToInt(Mathf.Pow(amount, 0.35f));

            // Bursts grow slowly with amount: 100 gives round(100^0.35) = 5 and 1000 gives 11.
            // Z.GO is set true here and false in UO, which reuses Z for the reverse flight.
            Z.GO = true;
            Transform endTarget = useToolTipPoints ? tooltip.RO.ZO.NO : resources.VO;

            // The callback value runs from amount to oldValue, so the counter goes from newValue -
            // oldValue to offset; amount 30 with the defaults counts 30 down to 0.
            return StartCoroutine(AnimateReward(Z, amount, oldValue, bursts, beats, label, origin, endTarget, isLocalPlayer, SoundType.None, value =>
            {
                pages.HO = value - oldValue + offset;
            }, pauseBeats,false));
        }

        public Coroutine SO(int amount, YNY label, Transform origin, float beats, float pauseBeats, bool isLocalPlayer=false, bool isCurrency= false, bool withSound=false)
        {
            pages.WO = amount;
            // Two units per burst, so 9 gives 4.
            int bursts = amount / 2;
            Transform endTarget = isCurrency ? tooltip.RO.ZO.AO : resources.LO;
            return StartCoroutine((AnimateReward(I, amount, 0, bursts, beats, label, origin, endTarget, isLocalPlayer, SoundType.None, UpdateCurrencyCounter, pauseBeats,withSound)));
        }

        public Coroutine LO(int amount, YNY label, Transform origin, float beats, float pauseBeats, bool isLocalPlayer = false)
        {
            pages.XO = amount;
            // Small amounts get one burst each; from 5 up it is a third of the amount but at least
            // 5: 3 gives 3, 12 gives 5, 30 gives 10.
            int bursts = amount < 5 ? amount : Math.Max(5, amount / 3);
            return StartCoroutine(AnimateReward(CO, amount, 0, bursts, beats, label, origin, resources.KO, isLocalPlayer, SoundType.None, UpdateBonusCounter, pauseBeats, true));
        }

        public Coroutine RO(int amount, YNY label, Transform origin, float beats, bool isLocalPlayer = false)
        {
            pages.KO = amount;
            // One burst per ten units, so amounts under 10 give none.
            int bursts = amount / 10;
            // XpFlying is the only reward sound passed here; the other reward methods pass None.
            // RO and HO keep the default pause of 1 and no tween.
            return StartCoroutine(AnimateReward(OO, amount, 0, bursts, beats, label, origin, resources.ZO, isLocalPlayer, SoundType.XpFlying, UpdateXpCounter));
        }

        public Coroutine HO(int amount, YNY label, Transform origin, float beats, bool isLocalPlayer = false)
        {
            pages.JO = amount;
            // One burst per unit, capped at 25 in AnimateReward.
            int bursts = amount;
            return StartCoroutine(AnimateReward(YO, amount, 0, bursts, beats, label, origin, resources.UO, isLocalPlayer, SoundType.None, UpdateItemCounter));
        }

        private IEnumerator AnimateReward(AIO prefab, int amount, int oldValue, int bursts, float beats, YNY label, Transform origin, Transform target, bool isLocalPlayer, SoundType pauseSoundType, Action<int> onFinished, float pauseBeats = 1, bool withTween=false)
        {
            prefab.CO = beats;
            prefab.transform.position = origin.position;
            prefab.AO = target;
            // Every reward is capped at 25 bursts before the AIO is started.
            bursts = Math.Min(bursts, 25);
            prefab.OY(beats, bursts, pauseBeats, true);
            // sound.XO here and sound.UO at the end get the same sound type and bracket the label
            // count.
            sound.XO(pauseSoundType);

            // The label counts up from oldValue to amount when isLocalPlayer is true, and down
            // from amount to oldValue otherwise; a null label only skips the text update.
            yield return StartCoroutine(CountTo(oldValue, amount, beats, value =>
            {
                if (label != null)
                {
                    label.AY = value.ToString();
                }
            }, isLocalPlayer));
            // With withTween the counter count runs on its own, so UO fires as soon as the label
            // count ends; without it, UO waits for both counts.
            if (withTween)
            {
                StartCoroutine(CountTo(oldValue, amount, beats, onFinished, false));
            }
            else
            {
                yield return StartCoroutine(CountTo(oldValue, amount, beats, onFinished, false));
            }
            sound.UO(pauseSoundType);
        }

        private IEnumerator CountTo(int oldValue, int newValue, float beats, Action<int> action, bool isLocalPlayer = false)
        {
            float elapsed = 0;

            while (elapsed < beats)
            {
                // Unscaled time keeps counting while Time.timeScale is 0.
                elapsed += Time.unscaledDeltaTime;
                // Lerp clamps its factor, so the last pass, where elapsed has reached beats, lands
                // exactly on the end value; the int cast truncates toward zero. A beats of zero or
                // less skips the loop, and action is never called.
                int value = (int)Mathf.Lerp(isLocalPlayer ? oldValue : newValue, isLocalPlayer ? newValue : oldValue, elapsed / beats);
                action(value);

                yield return null;
            }
        }

        public void JO(float percentage)
        {
            // Example: 8 fireworks and 0.5 give 4; values above 1 are capped at the list size, and
            // a result of 0 returns before any sound starts.
            int count = Mathf.Min(ZO.Count, Mathf.FloorToInt(ZO.Count * percentage));

            if (count <= 0)
            {
                return;
            }
            // A new call resets the pending count, yet callbacks from an earlier batch still
            // decrement it.
            activeFireworks = count;
            sound.XO(SoundType.FireworksAtmosphere);
            for (int i = 0; i < count; i++)
            {
                ZO[i].SO(() =>
                {
                    activeFireworks--;
                    if (activeFireworks <= 0)
                    {
                        StopFireworks();
                    }
                });
            }
        }

        private void StopFireworks()
        {
            // Every entry in ZO is deactivated, not only the ones that were started.
            activeFireworks = 0;
            sound.UO(SoundType.FireworksAtmosphere);
            for (int i = 0; i < ZO.Count; i++)
            {
                ZO[i].gameObject.SetActive(false);
            }
        }

        public void UO(int amount, Transform origin)
        {
            if (amount == 0)
            {
                return;
            }
            // UO formats the amount with UUO.TY, while TO, QO and MO use the raw number. The life
            // passed to ShowDeduction is 2 here and in MO, and 1 in TO and QO.
            resources.PO.AY = "-" + UUO.TY(amount);
            StartCoroutine(ShowDeduction(2, resources.PO));

            // With no origin only the label shows; otherwise Z flies back from the VO target to
            // origin.
            if (origin == null)
            {
                return;
            }
            Z.GO = false;
            Z.CO = 1;
            Z.transform.position = resources.VO.position;
            Z.AO = origin;
            // Bursts are the rounded square root, so 100 gives 10. This count does not pass
            // through the 25 cap in AnimateReward.
            Z.OY(0.5f, Mathf.RoundToInt(Mathf.Pow(amount, 0.5f)), 1, true);
        }

        public void TO(int amount)
        {
            if (amount == 0)
            {
                return;
            }
            resources.DO.AY = "-" + amount;
            StartCoroutine(ShowDeduction(1, resources.DO));
        }

        public void QO(int amount)
        {
            if (amount == 0)
            {
                return;
            }
            resources.RO.AY = "-" + amount;
            StartCoroutine(ShowDeduction(1, resources.RO));
        }

        public void MO(int amount)
        {
            if (amount == 0)
            {
                return;
            }
            resources.JO.AY = "-" + amount;
            StartCoroutine(ShowDeduction(2, resources.JO));
        }

        private IEnumerator ShowDeduction(float life, YNY adjustment)
        {
            // The label is moved under this object for the animation, then put back under its old
            // parent with its start height restored and hidden again.
            RectTransform recty = adjustment.GetComponent<RectTransform>();
            Transform originP = recty.parent;
            recty.SetParent(transform);
            yield return null;
            yield return null;
            yield return null;
            adjustment.gameObject.SetActive(true);
            float yStart = recty.anchoredPosition.y;
            // The colour is forced to white while alpha falls from 1 to 0, and the label sinks by
            // half the screen height; on a 1080-pixel screen it ends 540 below its start.
            yield return RPY.ZO(this, life, t =>
            {
                adjustment.color = new Color(1, 1, 1, Mathf.Lerp(1, 0, t));
                var anchoredPosition = Mathf.Lerp(yStart, yStart - Screen.height / 2f, t);
                recty.anchoredPosition = new Vector2(recty.anchoredPosition.x, anchoredPosition);
            });
            recty.anchoredPosition = new Vector2(recty.anchoredPosition.x, yStart);
            recty.SetParent(originP);
            adjustment.gameObject.SetActive(false);
        }

        private void SetResources(ZYY res)
        {
            resources = res;
        }

        private void SetPages(SMO value)
        {
            pages = value;
        }

        private void SetSound(MKO value)
        {
            sound = value;
        }

        private void SetTooltip(HWO value)
        {
            tooltip = value;
        }

        /// <summary>
        /// Counter callbacks for SO, LO, RO and HO write each counted value into the same pages
        /// field their caller set at the start.
        /// </summary>
        private void UpdateCurrencyCounter(int value)
        {
            pages.WO = value;
        }

        private void UpdateBonusCounter(int value)
        {
            pages.XO = value;
        }

        private void UpdateXpCounter(int value)
        {
            pages.KO = value;
        }

        private void UpdateItemCounter(int value)
        {
            pages.JO = value;
        }

    }
}
