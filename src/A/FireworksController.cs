/*
 * Plays the animations for currency rewards and spending. The Give* methods assign a value to a
 * CurrenciesController property and send MovingToMoney flights from a reference transform to a UI
 * target. They then step numbers over two timed phases, first on an optional label and then
 * through a currency setter. The Append* methods show a "-value" label that fades and slides down.
 * GetFireworksFor launches celebration fireworks and turns them all off when the last one reports
 * that it has finished. The Registry injects the dependencies through the setters registered in
 * Awake, and the public methods need those dependencies to be set before they are called.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class FireworksController : MonoBehaviour
    {
        public MovingToMoney MoneyFirework;
        public MovingToMoney GemsFirework;
        public MovingToMoney AbilityFirework;
        public MovingToMoney XpFirework;
        public MovingToMoney TimeFirework;
        public List<Firework> Fireworks;
        /// <summary>
        /// Number of launched fireworks that have not yet reported finishing. Each
        /// OnOneFireworkFinished call decrements it.
        /// </summary>
        private int FireworkingFireworksCount;

        private AudioSubsystem Sounds;

        private WorldBottom WorldBottom;
        private CurrenciesController Currencies;
        private OverlayController Overlay;

        #region Unity lifecycle

        [UsedImplicitly] private void Awake()
        {
            // The Registry delivers these four dependencies through the Set* methods. WorldBottom,
            // Currencies, Sounds and Overlay stay null until then.
            Registry.Add<FireworksController>(this, new Dependency[]
            {
                Dependency.Required<WorldBottom>(SetWorldBottom),
                Dependency.Required<CurrenciesController>(SetCurrencies),
                Dependency.Required<AudioSubsystem>(SetSounds),
                Dependency.Required<OverlayController>(SetOverlay)
            });
        }

        #endregion

        public Coroutine GiveMoney(int amount, MyText yan, Transform reference, float flightSeconds, float flightScale, bool displayChange = false, int oldValue = 0, int newValue = -1, bool isMinorPayout = false)
        {
            // A newValue of -1 means the new value equals amount.
            if (newValue == -1)
            {
                newValue = amount;
            }
            Currencies.Money = newValue - oldValue;
            // The Money setter receives values from newValue - oldValue down to notShownShift. For
            // example, with amount 100, oldValue 50 and newValue 300, Money starts at 250, and the
            // callback maps m from 100 down to 50, giving 250 down to 200.
            var notShownShift = newValue - amount;
            // The number of flight objects grows slowly with the amount. An amount of 100 gives 5,
            // 1000 gives 11, and MovingTo caps the count at 25.
            var flightObjectsCount = Mathf.RoundToInt(Mathf.Pow(amount, 0.35f));
            MoneyFirework.IsIncome = true;
            // Minor payouts fly to the persistent header; all others fly to the bottom bar.
            var targetTransform = isMinorPayout ? Overlay.Persistent.Header.MoneyTransform : WorldBottom.MoneyTransform;
            return StartCoroutine(MovingTo(MoneyFirework, amount, oldValue, flightObjectsCount, flightSeconds, yan, reference, targetTransform, displayChange, SoundType.None, m => { Currencies.Money = m - oldValue + notShownShift; }, flightScale));
        }

        public Coroutine GiveGems(int amount, MyText yan, Transform reference, float flightSeconds, float flightScale, bool displayChange = false, bool isMinorPayout = false, bool showAmountAfterAnimate = false)
        {
            Currencies.Gems = amount;
            // One flight object for every two gems, so a single gem launches none. The Gems setter
            // then counts from amount down to 0.
            var flightObjectsCount = amount / 2;
            var rectTransform = isMinorPayout ? Overlay.Persistent.Header.GemsTransform : WorldBottom.GemsTransform;
            return StartCoroutine(MovingTo(GemsFirework, amount, 0, flightObjectsCount, flightSeconds, yan, reference, rectTransform, displayChange, SoundType.None, ref_show_amount => Currencies.Gems = ref_show_amount, flightScale, showAmountAfterAnimate));
        }

        public Coroutine GiveAbilities(int amount, MyText yan, Transform reference, float flightSeconds, float flightScale, bool displayChange = false)
        {
            Currencies.Abilities = amount;
            // Below 5, there is one object per unit. From 5 upward the count is max(5, amount /
            // 3), so 9 gives 5 and 30 gives 10.
            var flightObjectsCount = amount < 5 ? amount : Mathf.Max(5, amount / 3);
            return StartCoroutine(MovingTo(AbilityFirework, amount, 0, flightObjectsCount, flightSeconds, yan, reference, WorldBottom.AbilitiesTransform, displayChange, SoundType.None, ref_show_amount => Currencies.Abilities = ref_show_amount, flightScale, show_amount_after_animate: true));
        }

        public Coroutine GiveXp(int amount, MyText yan, Transform reference, float flightSeconds, bool displayChange = false)
        {
            Currencies.Xp = amount;
            // One object per ten XP; for example, 45 gives 4.
            var flightObjectsCount = amount / 10;
            return StartCoroutine(MovingTo(XpFirework, amount, 0, flightObjectsCount, flightSeconds, yan, reference, WorldBottom.Progress, displayChange, SoundType.XpFlying, ref_show_amount => Currencies.Xp = ref_show_amount));
        }

        public Coroutine GiveTime(int amount, MyText yan, Transform reference, float flightSeconds, bool displayChange = false)
        {
            Currencies.Time = amount;
            // One flight object per unit of time, subject to the cap of 25 in MovingTo.
            return StartCoroutine(MovingTo(TimeFirework, amount, 0, amount, flightSeconds, yan, reference, WorldBottom.TimeTransform, displayChange, SoundType.None, ref_show_amount => Currencies.Time = ref_show_amount));
        }

        private IEnumerator MovingTo(MovingToMoney fw, int amount, int oldValue, int flightObjectsCount, float flightSeconds, MyText show_amount_on, Transform reference, Transform targetTransform, bool animateAmount, SoundType soundType, System.Action<int> modifyAmount, float flightScale = 1f, bool show_amount_after_animate = false)
        {
            fw.FlightSeconds = flightSeconds;
            fw.transform.position = reference.position;
            fw.TargetTransform = targetTransform;
            // The flight count is capped at 25 however large the amount is.
            flightObjectsCount = System.Math.Min(flightObjectsCount, 25);
            fw.BoostMoving(flightSeconds, flightObjectsCount, flightScale, true);
            Sounds.PlayLoopSFX(soundType);
            // The first phase updates only the label and is awaited for the full flight time. With
            // animateAmount it counts from oldValue up to amount; without it the Lerp ends are
            // swapped, so it counts down from amount to oldValue. A null label skips the updates
            // but keeps the timing.
            yield return StartCoroutine(FadeOutCurrenciesAmount(oldValue, amount, flightSeconds, shown =>
            {
                if (show_amount_on != null)
                {
                    show_amount_on.SI = shown.ToString();
                }
            }, animateAmount));
            // In this branch the setter phase runs without being awaited and the loop sound stops
            // at once, so the returned coroutine ends after a single flight time instead of two.
            if (show_amount_after_animate)
            {
                StartCoroutine(FadeOutCurrenciesAmount(oldValue, amount, flightSeconds, modifyAmount));
                Sounds.StopLoopSFX(soundType);
            }
            else
            {
                yield return StartCoroutine(FadeOutCurrenciesAmount(oldValue, amount, flightSeconds, modifyAmount));
                Sounds.StopLoopSFX(soundType);
            }
        }

        private IEnumerator FadeOutCurrenciesAmount(int from, int to, float duration, System.Action<int> setAmount, bool animateAmount = false)
        {
            // Time is unscaled, so the count still runs when Time.timeScale is 0. On the last pass
            // delta / duration is at least 1, and Lerp clamps it, so the final value passed is
            // exactly the end value. A duration of 0 or less runs no pass at all.
            for (float delta = 0; delta < duration;)
            {
                delta += Time.unscaledDeltaTime;
                // The cast truncates, so intermediate values are rounded toward zero.
                var shown = (int)Mathf.Lerp(animateAmount ? from : to, animateAmount ? to : from, delta / duration);
                setAmount(shown);
                yield return null;
            }
        }

        public void GetFireworksFor(float time)
        {
            // Launches a share of the fireworks given by time. For example, 8 fireworks with a
            // time of 0.4 launch 3; a time of 1 or more launches all of them, and a time of 0 or
            // less launches none.
            var shouldStart = Mathf.FloorToInt(Fireworks.Count * time);
            shouldStart = Mathf.Min(Fireworks.Count, shouldStart);
            if (shouldStart <= 0)
            {
                return;
            }
            // The counter is set before any firework is launched, so the finished callbacks count
            // down from the launched number. A second call while fireworks are running overwrites
            // the count.
            FireworkingFireworksCount = shouldStart;
            Sounds.PlayLoopSFX(SoundType.FireworksAtmosphere);
            for (var i = 0; i < shouldStart; i++)
            {
                Fireworks[i].Go(OnOneFireworkFinished);
            }
        }

        private void StopFireworking()
        {
            FireworkingFireworksCount = 0;
            Sounds.StopLoopSFX(SoundType.FireworksAtmosphere);
            for (var i = 0; i < Fireworks.Count; i++)
            {
                // Deactivates every firework in the list, including any that were never launched.
                Fireworks[i].gameObject.SetActive(false);
            }
        }

        private void OnOneFireworkFinished()
        {
            --FireworkingFireworksCount;
            if (FireworkingFireworksCount <= 0)
            {
                StopFireworking();
            }
        }
        
        public void AppendMoney(int value, Transform transform)
        {
            // A zero value does nothing. Money uses the human-readable number format, while the
            // other Append methods write the raw number.
            if (value == 0) return;

            WorldBottom.AppendingMoney.SI = "-" + value.ToHumanRepresentation();
            StartCoroutine(AppendingEnumerator(2.0f, WorldBottom.AppendingMoney));

            // A null transform shows only the label. Otherwise a non-income flight goes from the
            // bottom money display to the transform, with round(sqrt(value)) objects; for example,
            // 400 gives 20, and this count has no cap.
            if (transform == null) return;
            MoneyFirework.IsIncome = false;
            MoneyFirework.FlightSeconds = 1.0f;
            MoneyFirework.transform.position = WorldBottom.MoneyTransform.position;
            MoneyFirework.TargetTransform = transform;
            MoneyFirework.BoostMoving(0.5f, Mathf.RoundToInt(Mathf.Pow(value, 0.5f)), 1.0f, true);
        }

        public void AppendGems(int value)
        {
            if (value == 0) return;

            WorldBottom.AppendingGems.SI = "-" + value;
            StartCoroutine(AppendingEnumerator(1.0f, WorldBottom.AppendingGems));
        }

        public void AppendAbilities(int value)
        {
            if (value == 0) return;

            WorldBottom.AppendingAbilities.SI = "-" + value;
            StartCoroutine(AppendingEnumerator(1.0f, WorldBottom.AppendingAbilities));
        }

        public void AppendXp(int value)
        {
            if (value == 0) return;

            WorldBottom.AppendingXp.SI = "-" + value;
            StartCoroutine(AppendingEnumerator(2.0f, WorldBottom.AppendingXp));
        }

        private IEnumerator AppendingEnumerator(float seconds, MyText yan)
        {
            // The label is moved under this controller while it animates, and its original parent
            // is restored afterwards.
            var yanRectTransform = yan.GetComponent<RectTransform>();
            var yanPreviousParent = yanRectTransform.parent;
            yanRectTransform.SetParent(transform);
            yield return null; // so text can properly calculate its real sizes
            yield return null; // ^
            yan.gameObject.SetActive(true);
            var originalY = yanRectTransform.anchoredPosition.y;
            yield return ChameleonUtil.IA(this, seconds, delegate(float delta)
            {
                // Forces the colour to white while alpha falls from 1 to 0. At the same time the
                // label slides down by half the screen height.
                yan.color = new Color(1.0f, 1.0f, 1.0f, Mathf.Lerp(1.0f, 0.0f, delta));
                var now_y = Mathf.Lerp(originalY, originalY - Screen.height / 2.0f, delta);
                yanRectTransform.anchoredPosition = new Vector2(yanRectTransform.anchoredPosition.x, now_y);
            });
            // Resets the position, parent and active state, so the same label can be reused on the
            // next call.
            yanRectTransform.anchoredPosition = new Vector2(yanRectTransform.anchoredPosition.x, originalY);
            yanRectTransform.SetParent(yanPreviousParent);
            yan.gameObject.SetActive(false);
        }

        /// <summary>
        /// Each setter stores the instance that the Registry delivers for the matching dependency.
        /// </summary>
        private void SetWorldBottom(WorldBottom worldBottom)
        {
            WorldBottom = worldBottom;
        }

        private void SetCurrencies(CurrenciesController currencies)
        {
            Currencies = currencies;
        }

        private void SetSounds(AudioSubsystem sounds)
        {
            Sounds = sounds;
        }

        private void SetOverlay(OverlayController overlay)
        {
            Overlay = overlay;
        }
    }
}
