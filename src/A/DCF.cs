/*
 * Pans and zooms a map content rect (FA) inside a ScrollRect (IA). One-finger drags go to the
 * ScrollRect; two fingers pinch the scale around their midpoint, overshooting the I..Z range by
 * the factor AA, and Update then springs the scale back into range. BA frames a Bounds in the
 * viewport JA, KF glides to a point and reports completion, and IF/JF freeze input and later
 * restore the captured scale and position. While isFrozen is set, Update does nothing and the drag
 * handlers stop forwarding to the ScrollRect, so JF must follow IF before the map responds again.
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class DCF : MonoBehaviour, IDragHandler, IInitializePotentialDragHandler, IBeginDragHandler, IEndDragHandler
    {
        [UsedImplicitly]
        [SerializeField]
        private RectTransform FA;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private float I = 0.25f;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private float Z = 1f;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private float KA = 1f;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private float AA = 1.1f;

        [UsedImplicitly]
        [SerializeField]
        private ScrollRect IA;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private RectTransform JA;

        /// <summary>
        /// OA is passed to I() at the start of every potential drag, even while frozen; XA after
        /// each scale change made by Update or a pinch.
        /// </summary>
        public event Action OA;
        public event Action XA;


        private bool isFrozen;
        private float frozenScale;
        private Vector2 frozenPosition;

        
        private bool isPinching;
        private float pinchStartScale;
        private float pinchStartDistance;
        private Vector2 pinchAnchor;
        /// <summary>
        /// Kept so the ScrollRect drag that spanned the pinch can be ended with the pointer data it
        /// last received once a finger lifts.
        /// </summary>
        private PointerEventData lastPinchEventData;
        /// <summary>
        /// Drags begun but not yet ended; reaching zero in OnEndDrag ends any pinch and resets the
        /// count so it cannot drift negative.
        /// </summary>
        private int dragCount;


        public RectTransform QA => FA;
        public ScrollRect DA => IA;
        public float NA => MathMx.Z(FA.localScale.x, I, Z, 0f, 1f);
        public float PA => KA;
        private TaskTag repositionTag = new TaskTag("map_reposition");
        public float ZA => I;
        public float VA => Z;

        private bool autoScrolling;
        /// <summary>
        /// Completion callback of the running KF scroll, held so IF can still deliver it when it
        /// interrupts the scroll.
        /// </summary>
        private Action pendingScrollComplete;

        public bool AutoScrolling
        {
            get
            {
                return autoScrolling;
            }
            private set
            {
                autoScrolling = value;
            }
        }

        [UsedImplicitlyAttribute]
        private void Awake()
        {
            // A fresh PointerEventData carries no scroll delta, so this call only makes the
            // ScrollRect settle its content against its bounds at startup.
            IA.OnScroll(new PointerEventData(EventSystem.current));
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            // Spring-back is suspended during a pinch and while frozen, so a user can hold an
            // overshoot until the fingers lift.
            if(isPinching || isFrozen)
            {
                return;
            }

            var currentScale = FA.localScale.x;

            if(currentScale >= I && currentScale <= Z)
            {
                return;
            }

            var clamped = Mathf.Clamp(currentScale, I, Z);

            // Speed grows with overshoot: normalizedDistance is 0 at the range limit and 1 at the
            // pinch limit. With I=0.25, Z=1, AA=1.1 and scale 1.05: clamped 1, unclampedMagnitude
            // 1.1, distance 0.05 / 0.1 = 0.5, speed 0.75 * 3 * 0.5 = 1.125 scale units per second,
            // on unscaled time so it still runs while the game is paused.
            var unclampedMagnitude = currentScale < I
                ? I / AA
                : Z * AA;

            var normalizedDistance = (clamped - currentScale) / (clamped - unclampedMagnitude);

            var scrollSpeed = (Z - I) * 3 * normalizedDistance;

            var scale = Mathf.MoveTowards(currentScale, clamped, scrollSpeed * Time.unscaledDeltaTime);

            // The screen centre is converted into FA local space before rescaling and back to
            // screen space after, then FA is shifted by the gap converted into parent space, so
            // the point under the screen centre stays put while the scale eases back.
            var point = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);

            RectTransformUtility.ScreenPointToLocalPointInRectangle(FA, point, null, out var localPoint);

            FA.localScale = new Vector3(scale, scale, 1);

            this.XA.I();

            var scaledPoint = RectTransformUtility.WorldToScreenPoint(null, FA.TransformPoint(localPoint));

            var localPositionDifference = point - scaledPoint;

            FA.localPosition += FA.parent.InverseTransformVector(localPositionDifference);
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            // Only the flag is cleared; a pending scroll callback stays stored and is not invoked
            // here.
            AutoScrolling = false;
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            OA.I();

            if(isFrozen)
            {
                return;
            }
               
            IA.OnInitializePotentialDrag(eventData);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // Counted even while frozen so begins and ends still pair up after JF.
            dragCount++;

            if(isFrozen)
            {
                return;
            }

            IA.OnBeginDrag(eventData);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            dragCount--;

            if(isFrozen)
            {
                return;
            }

            // A pinch ends only when the last active drag ends, not when the first of two fingers
            // lifts.
            if(dragCount <= 0)
            {
                isPinching = false;
                dragCount = 0;
            }

            IA.OnEndDrag(eventData);
        }

        public void OnDrag(PointerEventData eventData)
        {
            if(isFrozen)
            {
                return;
            }

            // Exactly two touches pinch; with three or more, useMultiTouch is false and the drag
            // goes to the ScrollRect path.
            var useMultiTouch = Input.touchCount == 2;

            var pointOne = useMultiTouch ? (Vector2) Input.GetTouch(0).position : Vector2.zero;
            var pointTwo = useMultiTouch ? (Vector2) Input.GetTouch(1).position : Vector2.zero;

            if(useMultiTouch)
            {
                var point = (pointOne + pointTwo) * 0.5f;

                // The first two-finger frame only records the baseline: scale, finger spacing, and
                // the midpoint in FA local space as the anchor to keep under the fingers.
                if(!isPinching)
                {
                    isPinching = true;
                    pinchStartScale = FA.localScale.x;
                    pinchStartDistance = Vector2.Distance(pointOne, pointTwo);
                    RectTransformUtility.ScreenPointToLocalPointInRectangle(FA, point, null, out pinchAnchor);
                }
                else
                {
                    // Scale follows the spacing ratio: started at 200 px and scale 0.5, a spacing
                    // of 300 px gives 300 / 200 * 0.5 = 0.75, then clamped to [I / AA, Z * AA].
                    var scale = Mathf.Clamp(Vector2.Distance(pointOne, pointTwo) / pinchStartDistance * pinchStartScale, I / AA, Z * AA);

                    FA.localScale = new Vector3(scale, scale, 1);

                    this.XA.I();

                    // Moving the anchor back under the current midpoint also pans the map when
                    // both fingers move together.
                    var scaledPoint = RectTransformUtility.WorldToScreenPoint(null, FA.TransformPoint(pinchAnchor));

                    var localPositionDifference = point - scaledPoint;

                    FA.localPosition += FA.parent.InverseTransformVector(localPositionDifference);
                }

                // Clearing the ScrollRect's velocity keeps its momentum from fighting the pinch,
                // and OnScroll lets it settle the content against its bounds after the scale
                // change.
                IA.StopMovement();
                IA.OnScroll(eventData);

                lastPinchEventData = eventData;
            }
            else
            {
                // When one finger lifts, the pinch's ScrollRect drag is ended and a new one begun
                // with the remaining finger, so the ScrollRect measures further movement from that
                // finger's position instead of jumping.
                if(isPinching)
                {
                    isPinching = false;

                    IA.OnEndDrag(lastPinchEventData);
                    IA.OnBeginDrag(eventData);
                }

                IA.OnDrag(eventData);
            }
        }

        /// <summary>
        /// a is in FA local space measured from the rect's min corner; b fits the scale to it, c
        /// multiplies its width before fitting, and d animates instead of jumping.
        /// </summary>
        public void BA(Bounds a, bool b = true, float c = 1, bool d = false)
        {
            var corners = new Vector3[4];
            JA.GetWorldCorners(corners);

            var viewportSize = corners[2] - corners[0];

            var viewportCenter = (corners[0] + corners[2]) * 0.5f;

            var newScale = FA.localScale;

            if(b)
            {
                // Fits by the tighter axis: a viewport wider than the target fits the height.
                // Example: viewport 1000x500 world units, JA lossy scale 1, bounds 400x400, c 1: 2
                // > 1, so ratio = 500 / 400 = 1.25.
                var viewportRatio = viewportSize.x / viewportSize.y;

                var targetSize = a.size.x * c;

                var targetHeight = a.size.y;

                var targetRatio = targetSize / targetHeight;

                var ratio = viewportRatio > targetRatio
                    ? viewportSize.y / (JA.lossyScale.y * targetHeight)
                    : viewportSize.x / (JA.lossyScale.x * targetSize);

                newScale = new Vector3(ratio, ratio, 1);
            }

            // The target scale is applied only long enough to find where the bounds centre lands
            // in world space at that scale; the original scale, held in position, is then put back
            // so FA is unchanged before the branch below.
            var position = FA.localScale;

            FA.localScale = newScale;

            var point = FA.TransformPoint((Vector2) a.center + FA.rect.min);

            FA.localScale = position;

            // Shift that moves that centre point onto the viewport centre.
            var newPosition = FA.position + viewportCenter - point;

            if(!d)
            {
                FA.localScale = newScale;
                FA.position = newPosition;
                IA.OnScroll(new PointerEventData(EventSystem.current));
            }
            else
            {
                // Passed with an empty tag array, unlike KF, which passes repositionTag.
                MXF.Z(this, AnimateTo(newScale, newPosition), new TaskTag[0]);
            }
        }

        private IEnumerator AnimateTo(Vector3 targetScale, Vector2 targetPosition, Action onComplete = null)
        {
            // Hands TaskObject.Current.XA a closure that sets the exact target scale and position,
            // refreshes the ScrollRect and invokes onComplete.
            TaskObject.Current.XA(() =>
            {
                FA.localScale = targetScale;
                FA.position = targetPosition;
                IA.OnScroll(new PointerEventData(EventSystem.current));
                onComplete.I();
            });

            var prescale = FA.localScale;

            var preposition = FA.position;

            // Duration and curve come from UYA.GA.Z; the value each step receives is mapped
            // through the curve before both lerps.
            var data = UYA.GA.Z;

            yield return TaskObject.LA(data.Duration, elapsed =>
            {
                var time = data.AnimationCurve.Evaluate(elapsed);
                FA.localScale = Vector3.Lerp(prescale, targetScale, time);
                FA.position = Vector2.Lerp(preposition, targetPosition, time);
            });
        }

        public void KF(Vector2 a, float b, Action c)
        {
            // Tagged with repositionTag, the same tag IF passes to TaskManager.GA.
            MXF.Z(this, ScrollToRoutine(a, b, c), new TaskTag[] { repositionTag });
        }

        public void AF(Vector2 a)
        {
            // Moves without a ScrollRect refresh and without touching a running KF scroll.
            FA.position = a;
        }

        /// <summary>
        /// target uses the same rect-min-relative local coordinates as BA, but the viewport here is
        /// IA's own RectTransform rather than JA.
        /// </summary>
        IEnumerator ScrollToRoutine(Vector2 target, float durationFactor, Action onComplete)
        {
            this.AutoScrolling = true;
            pendingScrollComplete = onComplete;

            var corners = new Vector3[4];
            var rect = IA.GetComponent<RectTransform>();
            rect.GetWorldCorners(corners);

            var viewportCenter = (corners[0] + corners[2]) * 0.5f;

            var point = FA.TransformPoint(target + FA.rect.min);

            var startPosition = FA.position;

            var endPosition = startPosition + viewportCenter - point;

            var distance = Vector2.Distance(endPosition, startPosition);

            // Instant path: the position jumps, the callback runs at once and AutoScrolling is
            // cleared before the routine ends.
            if(Mathf.Approximately(durationFactor, 0) || target == (Vector2) startPosition)
            {
                FA.position = endPosition;
                pendingScrollComplete = null;
                onComplete.I();
                this.AutoScrolling = false;
                yield break;
            }

            // Duration scales with travel: 520 world units at factor 1 take 520 / 260 = 2, and at
            // factor 0.5 take 1.
            yield return TaskObject.LA(durationFactor * distance / 260, inbetween =>
            {
                FA.position = Vector3.Lerp(startPosition, endPosition, inbetween);
            });

            // The callback waits one frame after the movement, and AutoScrolling stays true for
            // one more frame after it, so code that reads the flag during the callback's frame
            // still sees a scroll in progress.
            yield return null;

            pendingScrollComplete = null;
            onComplete.I();

            yield return null;

            this.AutoScrolling = false;
        }

        public void IF()
        {
            if(isFrozen)
            {
                return;
            }

            // If a KF scroll was running, its stored callback is taken, cleared and invoked here,
            // so the KF caller still receives it.
            TaskManager.GA(repositionTag);

            if(AutoScrolling)
            {
                AutoScrolling = false;
                var complete = pendingScrollComplete;
                pendingScrollComplete = null;
                complete.I();
            }
            
            // Inertia is disabled so leftover velocity cannot drift the map while frozen; the
            // captured scale and position are what JF restores.
            IA.inertia = false;
            frozenScale = FA.localScale.x;
            frozenPosition = FA.position;
            isFrozen = true;
        }
        
        public void JF(bool a = false)
        {
            // Does nothing unless frozen. With a false it restores at once; with a true it
            // animates and only OnRestoreFinished clears isFrozen, so drags stay ignored until the
            // animation completes.
            if (isFrozen)
            {
                if (FA != null)
                {
                    if (!a)
                    {
                        FA.localScale = new Vector3(frozenScale, frozenScale, 1);
                        FA.position = this.frozenPosition;
                        IA.inertia = true;
                        isFrozen = false;
                    }
                    else
                    {
                        MXF.Z(this, AnimateTo(new Vector3(frozenScale, frozenScale, 1), frozenPosition, OnRestoreFinished), new TaskTag[0]);
                    }
                }
            }
        }

        public void EF()
        {
            // Sets the scale only, with no repositioning, XA call or ScrollRect refresh; if KA
            // lies outside I..Z, Update springs it back.
            FA.localScale = new Vector3(KA, KA, 1);
        }

        private void OnRestoreFinished()
        {
            IA.inertia = true;
            isFrozen = false;
        }
    }
}
