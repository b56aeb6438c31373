/*
 * A swipeable carousel that pages through INA items using only the two QNA slots in NR. ER loads
 * the items and sets initialized, and Update waits for that flag. Each frame Update eases the RR
 * content toward the current page unless a drag is moving it, then places the two slots on the
 * pages on either side of the visible offset. The AR and VR buttons and swipes go through Next and
 * Previous, which play a sound, raise QR and fade the buttons.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    [RequireComponent(typeof(Image))]
    public sealed class DNA : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Measured in content units per second of unscaled time, so snapping still works when
        /// Time.timeScale is zero.
        /// </summary>
        private const float SnapSpeed = 4000f;
        public RectTransform RR;
        public Button AR;
        public Button VR;
        public QNA[] NR = new QNA[2];
        public bool WR;
        private List<INA> items = new List<INA>();
        private int itemWidth;
        /// <summary>
        /// With WR set this can go below zero or past the last item, and Wrap folds it back into
        /// range.
        /// </summary>
        private int currentIndex;
        private bool initialized;
        private FTR sound;
        private Vector2 dragStart;
        private bool dragging;
        public event Action<int> QR;

        [UsedImplicitly]
        private void OnEnable()
        {
            AR.onClick.AddListener(Next);
            VR.onClick.AddListener(Previous);
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            AR.onClick.RemoveAllListeners();
            VR.onClick.RemoveAllListeners();
        }

        [UsedImplicitly]
        private void Update()
        {
            if (!initialized)
            {
                return;
            }

            if (!dragging)
            {
                var target = (-itemWidth) * currentIndex;

                RR.anchoredPosition = Vector2.MoveTowards(RR.anchoredPosition, new Vector2(target, 0f), (Time.unscaledDeltaTime * SnapSpeed));
            }

            // With itemWidth 300 and x at -450, position is 1.5, so pages 1 and 2 fill the slots;
            // at -300 both slots show page 1.
            var position = (-RR.anchoredPosition.x) / itemWidth;

            ShowItems(Mathf.FloorToInt(position), Mathf.CeilToInt(position));
        }

        [UsedImplicitly]
        private void Start()
        {
            sound = PVA.NR<FTR>();
        }

        public void ER(List<INA> newItems)
        {
            items.Clear();

            // newItems must hold at least one item, since Wrap takes a modulo by the count.
            itemWidth = (int)gameObject.GetComponent<RectTransform>().sizeDelta.x;

            for (var i = 0; i < newItems.Count; i++)
            {
                var item = newItems[i];

                items.Add(item);
            }

            RR.anchoredPosition = Vector2.zero;
            currentIndex = 0;

            ShowItems(currentIndex, currentIndex + 1);
            UpdateArrows(0f);

            initialized = true;
            dragging = false;
        }

        private int Wrap(int index)
        {
            var count = items.Count;

            // Adding count before the second modulo keeps negatives in range: with 3 items, -1
            // gives 2.
            return ((index % count) + count) % count;
        }

        private void ShowItems(int first, int second)
        {
            var firstItem = items[Wrap(first)];
            var secondItem = items[Wrap(second)];

            NR[0].RR(firstItem);
            NR[1].RR(secondItem);

            // Slots use the unwrapped page number, so page -1 sits one width to the left of page 0
            // inside RR.
            NR[0].NR.anchoredPosition = new Vector2((itemWidth * first), 0f);
            NR[1].NR.anchoredPosition = new Vector2((itemWidth * second), 0f);
        }

        private void Next()
        {
            if (currentIndex < (items.Count - 1) || WR)
            {
                currentIndex++;
                OnIndexChanged();
            }
            else if (SBR.CA)
            {
                Debug.Log("End of the list!");
            }
        }

        private void Previous()
        {
            if (currentIndex > 0 || WR)
            {
                currentIndex--;
                OnIndexChanged();
            }
            else if (SBR.CA)
            {
                Debug.Log("First item!");
            }
        }

        private void OnIndexChanged()
        {
            sound.BR(SoundType.ArenaWhoosh);

            PAA.I(QR, Wrap(currentIndex));
            UpdateArrows();
        }

        private void UpdateArrows(float fadeDuration = 0.2f)
        {
            // AR, which calls Next, dims on the last item, and VR dims on the first; with WR set,
            // neither dims.
            var leftDisabled = currentIndex == (items.Count - 1) && !WR;
            var rightDisabled = currentIndex == 0 && !WR;

            AR.GetComponent<Image>().CrossFadeAlpha(leftDisabled ? 0.4f : 1f, fadeDuration, true);
            VR.GetComponent<Image>().CrossFadeAlpha(rightDisabled ? 0.4f : 1f, fadeDuration, true);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            dragging = true;
            dragStart = eventData.position;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            var vector = eventData.position - dragStart;

            // A sideways move of more than 75 pixels counts as a swipe, and a rightward one goes
            // back. Shorter drags change nothing, and Update snaps back once dragging is cleared.
            if (Mathf.Abs(vector.x) > 75f)
            {
                if (vector.x > 0f)
                {
                    Previous();
                }
                else
                {
                    Next();
                }
            }

            dragging = false;
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!WR)
            {
                // A delta that would leave the range 0 to -(count - 1) * itemWidth is dropped
                // whole, not clamped; 3 items of width 300 give the range 0 to -600.
                var maxX = -itemWidth * 0;
                var minX = -itemWidth * (items.Count - 1);
                var target = RR.anchoredPosition + new Vector2(eventData.delta.x, 0f);
                
                if (target.x > maxX || target.x < minX)
                {
                    return;
                }
            }

            RR.anchoredPosition += new Vector2(eventData.delta.x, 0f);
        }
    }
}
