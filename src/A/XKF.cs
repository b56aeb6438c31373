/*
 * Shows one pooled battle text label under a parent RectTransform. It styles the label from a
 * lookup by text type, places it, then rises and fades it before returning it to the pool. Unless
 * the text keeps its position or is highlighted, placement picks a random offset that avoids
 * offsets recently used under the same parent. That memory is a static dictionary shared by every
 * label, keyed by parent instance ID. NWI must run first, since it sets the rect, parent ID and
 * pool prefab that the animation and its cleanup use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A {
    public sealed class XKF : Service {

        /// <summary>
        /// For each parent instance ID, the most recent offsets in the order they were picked,
        /// capped at MaxRecentOffsets.
        /// </summary>
        private static readonly Dictionary<int, Queue<Vector2>> RecentOffsets    = new Dictionary<int, Queue<Vector2>>();
        private static           int                            MaxRecentOffsets = 5;

        [UsedImplicitly] [SerializeField] private MyText           WH;
        [UsedImplicitly] [SerializeField] private AnimationCurve VHA;
        [SXF] private                            OWA             context;
        private                                  RectTransform   rect;
        private                                  int             parentId;
        private                                  XKF             poolPrefab;

        public void NWI(RectTransform parent, Vector2 position, LKF data, bool skipAnimation = false) {
            KHJ();
            poolPrefab = context.VA.YA.YA;

            var style = context.VA.KF(data.I);
            WH.TI    = XYA.LA.PA(style.Z);
            WH.color = style.KA;
            WH.NI    = style.AA;
            WH.XI    = style.CA;
            WH.LI    = style.RA;
            WH.QI    = style.HA;
            WH.VI    = style.GA;
            WH.BI    = style.YA;
            WH.VF(data.Z);

            // A highlighted text overrides the colour, font and NI that were set from the style.
            if (data.IA) {
                WH.color = style.IA;
                WH.TI    = XYA.LA.PA(style.EA);
                WH.NI    = style.JA;
            }

            rect = GetComponent<RectTransform>();
            rect.SetParent(parent, false);

            // Scattering keeps stacked texts from overlapping. Fixed or highlighted texts stay
            // exactly at the given position.
            var scatter = !data.FA && !data.IA;
            parentId              = parent.GetInstanceID();
            rect.anchoredPosition = scatter ? ScatterPosition(position, parent.GetInstanceID()) : position;

            gameObject.SetActive(true);

            // With skipAnimation the label stays shown and is never queued for return to the pool.
            if (skipAnimation) { return; }

            MXF.Z(this, Animate(data.KA, style.FA), new TaskTag[0]);
        }

        private IEnumerator Animate(float duration, bool pop) {
            // The registered callback drops one remembered offset for this parent and gives the
            // label back to the pool.
            TaskObject.Current.XA(() => {
                Forget();
                PoolManager.IA(this, poolPrefab);
            });

            var from = rect.anchoredPosition;
            // The label rises 75 units over the whole duration.
            var to   = from + new Vector2(0f, 75f);

            if (pop) { MXF.Z(this, TaskObject.LA(0.15f, t => rect.localScale = Vector3.one * VHA.Evaluate(t)), new TaskTag[0]); }

            yield return TaskObject.LA(duration, t => {
                var alpha = 1f - MathMx.KA(t, 0.66f, 1f);

                ChameleonUtil.JA(WH, alpha);
                rect.anchoredPosition = Vector2.Lerp(from, to, t);
            });
        }

        public void ZWI() => WH.EJ();

        private Vector2 ScatterPosition(Vector2 origin, int key) {
            var offset = RandomOffset();

            // Makes at most 20 retries. If every try is crowded, the last offset is used anyway.
            for (var attempt = 0; IsCrowded(key, offset) && attempt < 20; attempt++) {
                offset = RandomOffset();
            }

            Remember(key, offset);

            // For example, offset (0.5, 1) yields origin plus (35, 70).
            return origin + offset * 70f;
        }

        private static Vector2 RandomOffset() {
            var x = UnityEngine.Random.Range(-1f, 1f);
            // Because y is at least 0.2, the text always lands at least 14 units above the origin.
            var y = UnityEngine.Random.Range( 0.2f, 2f);
            return new Vector2(x, y);
        }

        private bool IsCrowded(int key, Vector2 offset) {
            if (!RecentOffsets.ContainsKey(key)) { return false; }
            foreach (var used in RecentOffsets[key]) {
                var delta = offset - used;
                // Closeness on either axis is enough. For example, (0.1, 1.0) against (0.8, 1.1)
                // is crowded, since the y gap of 0.1 is below 0.2.
                if (Mathf.Abs(delta.y) < 0.2f) { return true; }
                if (Mathf.Abs(delta.x) < 0.4f) { return true; }
            }

            return false;
        }

        private void Remember(int key, Vector2 offset) {
            if (!RecentOffsets.ContainsKey(key)) { RecentOffsets[key] = new Queue<Vector2>(); }

            var queue = RecentOffsets[key];
            queue.Enqueue(offset);
            if (queue.Count > MaxRecentOffsets) { queue.Dequeue(); }
        }

        /// <summary>
        /// Removes the oldest offset for the parent, which is not necessarily the one this label
        /// used.
        /// </summary>
        private void Forget() {
            if (!RecentOffsets.ContainsKey(parentId)) { return; }

            var queue = RecentOffsets[parentId];
            if (queue.Count > 0) { queue.Dequeue(); }
        }

        public static void ATI() => RecentOffsets.Clear();
    }
}
