/*
 * Snaps a horizontal ScrollRect to evenly spaced pages. SetupPages lays out the page rects and
 * sizes the content, the drag handlers pick a target page when a drag ends, and Update eases the
 * content toward that target. XA must be called before use, since it stores the page-change
 * callback and runs the one-time setup. QA jumps straight to a page.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    public sealed class EGA : MonoBehaviour,
                              IBeginDragHandler,
                              IEndDragHandler
    {
        /// <summary>
        /// Easing speed for the lerp in Update, multiplied by the unscaled frame time.
        /// </summary>
        [SerializeField]
        private float AA = 10f;
        /// <summary>
        /// Gap between pages; one page step is this gap plus the page width.
        /// </summary>
        [SerializeField]
        private int FA = 50;

        [SerializeField]
        private List<RectTransform> KA;
        [SerializeField]
        private ScrollRect IA;
        [SerializeField]
        private RectTransform JA;

        public RectTransform UA
        {
            get { return JA; }
        }

        public ScrollRect OA
        {
            get { return IA; }
        }
        
        private int pageCount;
        private double dragStartTime;

        public bool MovingToTarget
        {
            get { return movingToTarget; }
            private set { movingToTarget = value; }
        }

        private float targetPosition;
        private int pageWidth;
        private int contentWidth;
        private float dragStartPosition;
        private Action<int> onPageChanged;
        private bool initialized;
        
        private bool movingToTarget;
        
        /// <summary>
        /// Replaces the callback on each call, but lays out the pages only the first time.
        /// </summary>
        public void XA(Action<int> a)
        {
            onPageChanged = a;
            if (initialized) return;
            initialized = true;
            SetupPages();
        }
        
        [ContextMenu("Test current scroll size")]
        private void SetupPages()
        {
            // With a 300 wide viewport and a gap of 50 the step is 350. Three pages then give a
            // content width of 700 and page x positions of -350, 0 and 350, because page 1 sits at
            // the centre.
            pageWidth = Mathf.FloorToInt(IA.GetComponent<RectTransform>().rect.width);
            int num = FA + pageWidth;
            pageCount = KA.Count;
            contentWidth = num*(pageCount - 1);
            for (int index = 0; index < pageCount; index++)
            {
                var rect = KA[index];
                rect.anchorMin = new Vector2(0.5f, 0.5f);
                rect.anchorMax = new Vector2(0.5f, 0.5f);
                rect.sizeDelta = new Vector2(pageWidth, JA.rect.height);
                rect.anchoredPosition = new Vector2((float)((index - 1) * num), 0.0f);
            }
            JA.offsetMax = new Vector2(contentWidth, 0.0f);
        }
        
        public void QA(int a)
        {
            MovingToTarget = false;
            // Jumps by normalized position without easing; page 2 of 3 gives 2/2 = 1, the right
            // end.
            IA.horizontalNormalizedPosition = (float) a/(pageCount - 1);
            GVN.I(onPageChanged, a);
        }
        
        [UsedImplicitly]
        private void Update()
        {
            if (!MovingToTarget) return;
            float current = IA.content.localPosition.x;
            // A lerp moves a fixed fraction each frame, so near the target the step is raised to 2
            // units per frame, and within 1 unit the content snaps to finish.
            float next = Mathf.Lerp(current, targetPosition, AA * Time.unscaledDeltaTime);
            if (Mathf.Abs(next - current) < 2.0f)
            {
                next = Mathf.MoveTowards(current, targetPosition, 2.0f);
            }
            IA.content.localPosition = new Vector3(next, 0.0f, 0.0f);
            if (Mathf.Abs(next - targetPosition) < 1.0f)
            {
                IA.content.localPosition = new Vector3(targetPosition, 0.0f, 0.0f);
                MovingToTarget = false;
            }
        }
        /// <summary>
        /// Walks page offsets from contentWidth/2 downward, one step at a time. Distances shrink
        /// until the nearest page is passed, so the first increase ends the search. With step 350
        /// and content 700 wide the candidates are 350, 0 and -350, and a position of -100 returns
        /// 0.
        /// </summary>
        private float GetClosestPagePosition(float position)
        {
            int step = FA + pageWidth;
            float candidate = contentWidth/2.0f;
            float closest = candidate;
            float closestDistance = Mathf.Abs(position - closest);
            for (int page = 1; page < pageCount; page++)
            {
                candidate -= step;
                float distance = Mathf.Abs(position - candidate);
                if (distance > closestDistance)
                {
                    break;
                }
                closest = candidate;
                closestDistance = distance;
            }
            return closest;
        }
        private int GetCurrentPage()
        {
            // Maps the target offset back to a page index: 350 gives 0, 0 gives 1 and -350 gives 2
            // in the three-page example.
            return Mathf.FloorToInt(-targetPosition/(FA + pageWidth)) + 1;
        }
        
        public void OnBeginDrag(PointerEventData eventData)
        {
            MovingToTarget = false;
            // Records where and when the drag began, so that OnEndDrag can tell a flick from a
            // slow drag.
            dragStartPosition = IA.content.localPosition.x;
            dragStartTime = XLF.HA.YA;
        }
        
        public void OnEndDrag(PointerEventData eventData)
        {
            MovingToTarget = true;
            // A flick is a drag of 0.4 or less on the XLF.HA.YA clock that moves more than 80
            // units. A flick targets the page one step from where the drag began, in the drag's
            // direction; any other drag settles on the page nearest the current offset.
            bool flag = XLF.HA.YA - dragStartTime <= 0.4 && System.Math.Abs(dragStartPosition - IA.content.localPosition.x) > 80f;
            if (flag)
            {
                int num = (FA + pageWidth)*((dragStartPosition < IA.content.localPosition.x) ? 1 : -1);
                targetPosition = GetClosestPagePosition(dragStartPosition + num);
            }
            else
            {
                targetPosition = GetClosestPagePosition(IA.content.localPosition.x);
            }
            // The callback receives the target page before the easing has finished.
            GVN.I(onPageChanged, GetCurrentPage());
        }
    }
}
