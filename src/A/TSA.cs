/*
 * Plays UI feedback for resource gains: a rising, fading popup, and particle flights of gems, food
 * or iron from a source transform to that resource's target while a label and a progress display
 * count. HHF and YHF start their coroutines through MXF.Z under one shared task tag, and that tag
 * is handed to TaskManager.GA whenever FA raises GX. AnimateResource picks a per-type routine;
 * each sets up progress, then AnimateParticles spawns the particle prefab and runs CountRoutine
 * twice in sequence, first for the label and then for the progress callback. A counter of running
 * resource animations triggers a progress refresh when it returns to zero.
 */
using JetBrains.Annotations;

namespace A {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using Core;
    using DarkTonic.MasterAudio;
    using GameLogic;
    using UnityEngine;

    public sealed class TSA : Service
    {
        /// <summary>
        /// Particle prefabs for gems, food and iron respectively; AnimateParticles instantiates one
        /// per flight.
        /// </summary>
        [UsedImplicitly]
        [UnityEngine.SerializeField]
        UssStaticRenderer ZS;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        UssStaticRenderer VS;

        [UsedImplicitly]
        [UnityEngine.SerializeField]
        UssStaticRenderer BS;

        /// <summary>
        /// Popup prefab cloned by HHF for each popup that passes the throttle.
        /// </summary>
        [UnityEngine.SerializeField]
        [UsedImplicitly]
        OSA MS;

        /// <summary>
        /// Maps normalised time to how far the popup has risen along IW.
        /// </summary>
        [UnityEngine.SerializeField]
        [UsedImplicitly]
        AnimationCurve KW;

        /// <summary>
        /// Popup fade curve; the value passed to popup.FA is one minus this curve.
        /// </summary>
        [UnityEngine.SerializeField]
        [UsedImplicitly]
        AnimationCurve AW;

        /// <summary>
        /// Base height above this transform, to which HHF's offset is added; IW is the extra rise
        /// and JW the length passed to TaskObject.LA.
        /// </summary>
        [UsedImplicitly]
        [UnityEngine.SerializeField]
        float FW;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        float IW;

        [UnityEngine.SerializeField]
        [UsedImplicitly]
        float JW;

        /// <summary>
        /// MasterAudio sound group name copied onto every spawned particle system.
        /// </summary>
        [UnityEngine.SerializeField]
        [SoundGroup]
        [UsedImplicitly]
        string EW;
        
        /// <summary>
        /// Shared by every HHF and YHF coroutine so they can be handled as one group.
        /// </summary>
        readonly TaskTag animationGroup = new TaskTag("UIAnimations");
        /// <summary>
        /// Counts only AnimateResource runs that have not ended; popups and Test runs are not
        /// included.
        /// </summary>
        int runningAnimations;
        
        [SXF]
        ALA AH;
        [SXF]
        UXA FA;
        
        [UsedImplicitly]
        [UnityEngine.SerializeField]
        ResourceType CW;
        
        double lastPopupTime;

        [UsedImplicitly]
        [ContextMenu("Test")]
        void Test() {
            switch (CW) {
                case ResourceType.Gems: {
                    TaskManager.CA("TestGems", this, AnimateGems(100, null, transform, 1f, 1f), new TaskTag[0]);
                    break;
                }
                case ResourceType.Food: {
                    TaskManager.CA("TestFood", this, AnimateFood(100, null, transform, 1f, 1f), new TaskTag[0]);
                    break;
                }
                case ResourceType.Iron: {
                    TaskManager.CA("TestIron", this, AnimateIron(100, null, transform, 1f, 1f), new TaskTag[0]);
                    break;
                }
            }
        }
        
        protected override void Awake() {
            base.Awake();
            FA.GX += StopAnimations;
        }

        void StopAnimations(XTA args) => TaskManager.GA(animationGroup);
        
        public void HHF(EQF data, int offset, bool flag) {
            // Drops the request if less than 1.0 has passed on XLF.HA.SA; dropped calls leave
            // lastPopupTime unchanged, so calls at 0, 0.6 and 1.1 show popups at 0 and 1.1.
            if (XLF.HA.SA - lastPopupTime < 1.0) return;
            OSA popup = UnityEngine.Object.Instantiate<OSA>(MS);
            Transform popupTransform = popup.transform;
            popupTransform.SetParent(transform);
            popupTransform.localScale = Vector3.one;
            popup.gameObject.SetActive(true);
            popup.AA(data);
            popup.IA(flag);
            lastPopupTime = XLF.HA.SA;
            MXF.Z(this, AnimatePopup(popup, offset), animationGroup);
        }

        IEnumerator AnimatePopup(OSA popup, int offset) {
            // Registers a callback on the running task that destroys the popup clone;
            // AnimateResource uses the same hook for its cleanup.
            TaskObject.Current.XA(() => UnityEngine.Object.Destroy(popup.gameObject));
            Transform popupTransform = popup.transform;
            Vector3 from = Vector3.up * (FW + offset);
            Vector3 to = from + Vector3.up * IW;
            // Each tick receives t, which drives both curves: position from KW and opacity from
            // AW.
            yield return TaskObject.LA(JW, t => {
                popupTransform.localPosition = Vector3.Lerp(from, to, KW.Evaluate(t));
                popup.FA(1f - AW.Evaluate(t));
            });
        }
        
        public void YHF(ResourceType type, int amount, AYA label, Transform source, float duration, float scale, Action onComplete) {
            MXF.Z(this, AnimateResource(type, amount, label, source, duration, scale, onComplete), animationGroup);
        }

        IEnumerator AnimateResource(ResourceType type, int amount, AYA label, Transform source, float duration, float scale, Action onComplete) {
            // Incremented before the XA callback is registered, so every decrement in that
            // callback matches this increment.
            runningAnimations++;
            TaskObject.Current.XA(() => {
                GVN.I(onComplete);
                runningAnimations--;
                RefreshWhenIdle();
            });
            // Types other than these three yield nothing, so the coroutine ends at once and only
            // the cleanup runs.
            switch (type) {
                case ResourceType.Gems: {
                    yield return AnimateGems(amount, label, source, duration, scale);
                    break;
                }
                case ResourceType.Food: {
                    yield return AnimateFood(amount, label, source, duration, scale);
                    break;
                }
                case ResourceType.Iron: {
                    yield return AnimateIron(amount, label, source, duration, scale);
                    break;
                }
            }
        }

        void RefreshWhenIdle() {
            if (runningAnimations == 0) AH.VisibleProgress.RA();
        }

        IEnumerator AnimateGems(int amount, AYA label, Transform source, float duration, float scale, bool reverse = false, int start = 0, int total = -1) {
            // A total of -1 means the whole amount. With total 300, amount 100 and start 0, JA
            // gets 300, offset is 200, and a count value of 100 reaches progress as 300.
            if (total == -1) total = amount;
            int progressStart = AH.VisibleProgress.JA(total - start);
            int offset = total - amount;
            int particleCount = GetParticleCount(amount, true);
            DGA resource = DGA.DCF(ResourceType.Gems);
            var target = resource.UCF;
            yield return AnimateParticles(ZS, amount, start, particleCount, duration, label, source, target, reverse, value => {
                AH.VisibleProgress.AA(progressStart, value - start + offset);
            }, scale, false);
        }

        /// <summary>
        /// Rounds amount to the power 0.46 for gems or 0.28 otherwise, never below 5: 100 gems
        /// gives 8, 100 food gives 4 raised to 5, 1000 food gives 7.
        /// </summary>
        int GetParticleCount(int amount, bool gems) {
            float value = amount;
            float exponent;
            if (gems) exponent = 0.46f;
            else exponent = 0.28f;
            int count = Mathf.RoundToInt(Mathf.Pow(value, exponent));
            return Math.Max(5, count);
        }

        IEnumerator AnimateFood(int amount, AYA label, Transform source, float duration, float scale, bool reverse = false, int start = 0, int total = -1) {
            if (total == -1) total = amount;
            int progressStart = AH.VisibleProgress.EA(total - start);
            int offset = total - amount;
            int particleCount = GetParticleCount(amount, false);
            DGA resource = DGA.DCF(ResourceType.Food);
            var target = resource.UCF;
            yield return AnimateParticles(VS, amount, start, particleCount, duration, label, source, target, reverse, value => {
                // Unlike gems, food and iron also call resource.ZCF on every count tick.
                resource.ZCF();
                AH.VisibleProgress.FA(progressStart, value - start + offset);
            }, scale, false);
        }

        IEnumerator AnimateIron(int amount, AYA label, Transform source, float duration, float scale, bool reverse = false, int start = 0, int total = -1) {
            if (total == -1) total = amount;
            int progressStart = AH.VisibleProgress.CA(total - start);
            int offset = total - amount;
            int particleCount = GetParticleCount(amount, false);
            DGA resource = DGA.DCF(ResourceType.Iron);
            var target = resource.UCF;
            yield return AnimateParticles(BS, amount, start, particleCount, duration, label, source, target, reverse, value => {
                resource.ZCF();
                AH.VisibleProgress.IA(progressStart, value - start + offset);
            }, scale, false);
        }

        IEnumerator AnimateParticles(UssStaticRenderer prefab, int amount, int start, int particleCount, float duration, AYA label, Transform source, Transform target, bool reverse, Action<int> onCount, float scale = 1f, bool detachCount = false) {
            Transform sourceRoot = THA.NA(source);
            Transform targetRoot = THA.NA(target);
            // If either root is missing, nothing is spawned and neither the label nor onCount is
            // ever called.
            if (sourceRoot == null || targetRoot == null) yield break;
            UssStaticRenderer particles = UnityEngine.Object.Instantiate(prefab);
            // Parents the particles under whichever root has the higher sibling index.
            Transform parent = sourceRoot.GetSiblingIndex() > targetRoot.GetSiblingIndex() ? sourceRoot : targetRoot;
            particles.transform.SetParent(parent);
            particles.transform.localScale = Vector3.one;
            particles.AA = duration;
            particles.FA = EW;
            particles.transform.position = source.position;
            particles.NA(target);
            particles.ZA(duration, particleCount, scale, true, false);
            // Destruction is scheduled as a separate task, duration plus 2 after spawning,
            // independent of whether this coroutine is stopped.
            TaskManager.CA(
                "AnimateResource/KillParticle",
                this,
                TaskObject.QA(
                    duration + 2f,
                    () => {
                        if (particles != null && particles.gameObject != null) UnityEngine.Object.Destroy(particles.gameObject);
                    }
                )
            );
            // First pass drives the label text and keeps the particles following the source; the
            // reverse flag applies only here.
            yield return CountRoutine(
                start,
                amount,
                duration,
                value => {
                    if (label != null) label.KI(value.ToString());
                    if (source != null) particles.transform.position = source.position;
                },
                reverse
            );
            // Every caller here passes false, so the progress count runs inline after the label
            // count, making the whole flight about twice duration.
            if (detachCount) TaskManager.CA("AnimateResource/CountTask", this, CountRoutine(start, amount, duration, onCount, false));
            else yield return CountRoutine(start, amount, duration, onCount, false);
            // Waits one more frame before finishing, which delays the completion callbacks in
            // AnimateResource.
            yield return null;
        }
        
        IEnumerator CountRoutine(int from, int to, float duration, Action<int> onValue, bool reverse = false) {
            float elapsed = 0f;
            // A duration of zero or less skips the loop, so onValue is never called.
            while (elapsed < duration) {
                // Unscaled time keeps counting while Time.timeScale is zero.
                elapsed += Time.unscaledDeltaTime;
                int startValue;
                // Without reverse the count runs from to down to from; with reverse it runs from
                // up to to.
                if (reverse) startValue = from;
                else startValue = to;
                int endValue;
                if (reverse) endValue = to;
                else endValue = from;
                // Lerp clamps its fraction and the cast truncates: counting 100 down to 0 over 1,
                // elapsed 0.255 gives 74, and the frame where elapsed reaches 1 gives exactly 0.
                int value = (int) Mathf.Lerp(startValue, endValue, elapsed / duration);
                onValue(value);
                yield return null;
            }
        }
    }
}
