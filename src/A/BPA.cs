/*
 * Slides a lane from startPosition to endPosition at speed, then snaps back and repeats, calling
 * XA on every figure in people at each restart. When maxDelay is above 0, each pass is preceded by
 * a random wait between minDelay and maxDelay. During the wait the lane is transparent, its
 * figures' flip animations are off, and, with controlsParent set, the parent's LNA is disabled.
 * IsWaiting ends the wait and restores all of these, and Move starts the next wait.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using Random = UnityEngine.Random;

namespace A {
    // handles the lane animation : )
    public sealed class BPA : MonoBehaviour {
        [FormerlySerializedAs("I"), SerializeField, UsedImplicitlyAttribute] private float speed;
        [FormerlySerializedAs("Z"), SerializeField, UsedImplicitlyAttribute] private float minDelay;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitlyAttribute] private float maxDelay;
        [FormerlySerializedAs("AA"), SerializeField, UsedImplicitlyAttribute] private bool controlsParent;
        [FormerlySerializedAs("FA"), SerializeField, UsedImplicitlyAttribute] private Vector2 startPosition;
        [FormerlySerializedAs("IA"), SerializeField, UsedImplicitlyAttribute] private Vector2 endPosition;
        [FormerlySerializedAs("JA"), SerializeField, UsedImplicitlyAttribute] private List<VPA> people;

        private RectTransform rectTransform;
        private float startTime;
        private float distance;

        private bool waiting;
        private float delay;
        private CanvasGroup canvasGroup;

        [UsedImplicitly]
        private void Awake() {
            rectTransform = GetComponent<RectTransform>();
            distance = Vector2.Distance(startPosition, endPosition);
            canvasGroup = GetComponent<CanvasGroup>();

            // With maxDelay at 0 or below, delay stays 0 and the lane moves at once. startTime is
            // still 0 here, so the first wait is measured from the start of game time.
            if (maxDelay > 0f) delay = Random.Range(minDelay, maxDelay);
            waiting = delay > 0f;
            if (!waiting) return;

            canvasGroup.alpha = 0f;
            foreach (var person in people) person.GetComponent<SpriteFlipAnimation>().enabled = false;
            if (controlsParent) transform.parent.GetComponent<LNA>().enabled = false;
        }

        [UsedImplicitly]
        private void Update() {
            if (IsWaiting()) return;

            Move();
        }

        private bool IsWaiting() {
            if (!waiting) return false;
            if (Time.time - startTime < delay) return true;

            waiting = false;
            canvasGroup.alpha = 1f;
            foreach (var person in people) person.GetComponent<SpriteFlipAnimation>().enabled = true;
            if (controlsParent) transform.parent.GetComponent<LNA>().enabled = true;
            // The pass is timed from the end of the wait, not from its start.
            startTime = Time.time;

            return false;
        }

        private void Move() {
            var progress = ((Time.time - startTime) * speed) / distance;
            // On reaching the end, the lane returns to the start and every figure is reset before
            // the optional next wait. The wait counts from this frame.
            if (progress >= 1) {
                startTime = Time.time;
                rectTransform.anchoredPosition = startPosition;
                progress = 0f;

                for (var i = 0; i < people.Count; i++) {
                    var person = people[i];
                    person.XA();
                }

                if (maxDelay > 0) {
                    waiting = true;
                    canvasGroup.alpha = 0f;
                    foreach (var person in people) person.GetComponent<SpriteFlipAnimation>().enabled = false;
                    if (controlsParent) transform.parent.GetComponent<LNA>().enabled = false;
                    delay = Random.Range(minDelay, maxDelay);
                }
            }

            // Right after a reset, progress is 0, so the hidden lane sits at startPosition.
            rectTransform.anchoredPosition = Vector2.Lerp(startPosition, endPosition, progress);
        }
    }
}
