/*
 * Walks a UI figure back and forth along the waypoints in path at a constant speed, choosing a
 * directional frame set for flipAnimation from each segment's direction. Awake caches the segment
 * lengths and sets the first direction, then Update either holds a wave or advances the walk. A
 * click starts a 1.6 second wave, and walking then resumes from the spot where it stopped. FHF
 * shows the figure only from minimumLevel upward.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace A {
    // controls the little visitors path and animations
    public sealed class AZA : Service, IPointerClickHandler {
        private static float sharedTimer;
        [FormerlySerializedAs("BB"), SerializeField, UsedImplicitlyAttribute] private float speed;
        [FormerlySerializedAs("MB"), SerializeField, UsedImplicitlyAttribute] private int minimumLevel;
        [FormerlySerializedAs("KM"), SerializeField, UsedImplicitlyAttribute] private List<Vector2> path;
        [FormerlySerializedAs("AM"), SerializeField, UsedImplicitlyAttribute] private SpriteFlipAnimation flipAnimation;
        [SXF]
        private OWA assetProvider;
        private BaseConfigurationData.LittlePersonStateToData stateFrames;
        private RectTransform rectTransform;
        private float segmentStartTime;
        /// <summary>
        /// Entry i is the distance from path[i] to path[i + 1], one entry per segment. Path needs
        /// at least two points, since every step reads path[segment + 1].
        /// </summary>
        private List<float> segmentLengths;
        private bool reversed;
        private int segment;

        private bool waving;
        private float waveStartTime;

        [UsedImplicitly]
        protected override void Awake() {
            base.Awake();

            stateFrames = assetProvider.ZA.FA;
            rectTransform = GetComponent<RectTransform>();

            segmentLengths = new List<float>();
            for (var i = 1; i < path.Count; i++) segmentLengths.Add(Vector2.Distance(path[i - 1], path[i]));

            UpdateDirection();
        }

        [UsedImplicitly]
        private void Update() {
            if (!UpdateWaving()) Walk();
        }

        private bool UpdateWaving() {
            if (!waving) return false;
            if (Time.time - waveStartTime < 1.6f) return true;

            // Moving the segment start forward by the wave length takes the wave out of the
            // elapsed time. Progress then continues from where the click happened.
            segmentStartTime += 1.6f;
            waving = false;
            rectTransform.GetComponent<RQF>().raycastTarget = true;
            UpdateDirection();

            return false;
        }

        private void Walk() {
            // This is the fraction of the current segment covered: elapsed seconds times speed,
            // divided by the segment length. For example, speed 50 on a segment of length 100
            // gives 0.5 after one second.
            var progress = ((Time.time - segmentStartTime) * speed) / segmentLengths[segment];
            if (progress >= 1) {
                // At the last segment the direction flips and the same segment is walked back. At
                // segment 0 while reversed, it flips forward again. Otherwise the index steps.
                // With three points the order is 0, 1, 1 back, 0 back, 0, and so on.
                if (!reversed && segment + 1 == path.Count - 1)
                    reversed = true;
                else if (reversed && segment == 0)
                    reversed = false;
                else
                    segment += reversed ? -1 : 1;

                segmentStartTime = Time.time;
                progress = 0;
                UpdateDirection();
            }

            var next = path[segment + 1];
            var current = path[segment];

            rectTransform.anchoredPosition = reversed
                ? Vector2.Lerp(next, current, progress)
                : Vector2.Lerp(current, next, progress);
        }

        private void UpdateDirection() {
            var dx = (path[segment + 1].x - path[segment].x) * (reversed ? -1 : 1);
            var dy = (path[segment + 1].y - path[segment].y) * (reversed ? -1 : 1);

            // Near-vertical and near-horizontal moves snap to the straight frames. For dx 3 and dy
            // 10 the ratio is 0.3, below 0.45, so Up or Down is chosen. For dx 10 and dy 2 the
            // ratio is 0.2, below 0.25, so Left or Right is chosen.
            if (dy != 0 && Mathf.Abs(dx) / Mathf.Abs(dy) < .45f)
                dx = 0;
            else if (dx != 0 && Mathf.Abs(dy) / Mathf.Abs(dx) < .25f) dy = 0;

            var state = LittlePersonState.Up;
            if (dx < 0) {
                if (dy < 0)
                    state = LittlePersonState.DownLeft;
                else if (dy > 0)
                    state = LittlePersonState.UpLeft;
                else
                    state = LittlePersonState.Left;
            }
            else if (dx > 0) {
                if (dy < 0)
                    state = LittlePersonState.DownRight;
                else if (dy > 0)
                    state = LittlePersonState.UpRight;
                else
                    state = LittlePersonState.Right;
            }
            else if (dy < 0)
                state = LittlePersonState.Down;
            else if (dy > 0) state = LittlePersonState.Up;

            SetState(state);
        }

        private void SetState(LittlePersonState state) {
            flipAnimation.SetFrames(stateFrames[state].Frames);
        }

        public void OnPointerClick(PointerEventData eventData) {
            if (waving) return;

            waving = true;
            waveStartTime = Time.time;
            rectTransform.GetComponent<RQF>().raycastTarget = false;
            SetState(LittlePersonState.Waving);
        }

        public void FHF(int level) {
            gameObject.SetActive(level >= minimumLevel);
        }
    }
}
