/*
 * Horizontal carousel that recycles three AEF item views around the centred entry. NA loads the
 * entries, derives the spacing and starting index, and places the container FA. Each Update eases
 * FA toward the current index, derives the three visible indices from its position, rebinds the
 * views when the centre changes, and passes each view its closeness to the centre. Drags move FA
 * directly, and the end of a drag steps the index by the swipe length, raising XA with the wrapped
 * entry index. IA turns on endless wrapping and JA turns on timed auto-scrolling.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;

namespace A
{
	public sealed class MJF : MonoBehaviour, IDragHandler, IEventSystemHandler, IBeginDragHandler, IEndDragHandler
	{
		/// <summary>
		/// Raised with the wrapped entry index after each single step; FF changes the index without
		/// raising it.
		/// </summary>
		public event Action<int> XA;

		public List<KEF> LA
		{
			get
			{
				return this.entries;
			}
		}

		public KEF QA
		{
			get
			{
				// entries must not be empty, since an integer remainder by zero throws. With index
				// 41 and 4 entries this is entry 1.
				return this.entries[Math.Abs(this.currentIndex % this.entries.Count)];
			}
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Restarts the auto-scroll wait so the first automatic step comes a full interval
			// after enabling.
			this.lastScrollTime = (float)XLF.HA.YA;
		}

		public void DA()
		{
			foreach (AEF aef in this.itemViews)
			{
				aef.YA();
			}
			this.entries.Clear();
		}

		[UsedImplicitly]
		private void Update()
		{
			if (!this.isInitialized)
			{
				return;
			}
			if (!this.isDragging)
			{
				// Target x is minus the spacing times the index, reached at up to 2000 units per
				// second in unscaled time, so easing continues even with the time scale at zero.
				int num = -this.itemSpacing * this.currentIndex;
				this.FA.anchoredPosition = Vector2.MoveTowards(this.FA.anchoredPosition, new Vector2((float)num, 0f), Time.unscaledDeltaTime * 2000f);
			}
			else
			{
				// While dragging, the auto-scroll wait keeps restarting, so automatic scrolling
				// resumes only an interval after release.
				this.lastScrollTime = (float)XLF.HA.YA;
			}
			int num2 = this.visibleIndices[1];
			// Centred index from the position: with spacing 600 and x at -24600, this is 41.
			int num3 = Mathf.RoundToInt(-this.FA.anchoredPosition.x / (float)this.itemSpacing);
			this.visibleIndices[0] = num3 - 1;
			this.visibleIndices[1] = num3;
			this.visibleIndices[2] = num3 + 1;
			// Views are rebound only when the centred index changes, not every frame.
			if (num2 != num3)
			{
				this.RefreshVisibleItems();
			}
			this.UpdateCenterPercentages(this.FA.anchoredPosition.x);
			if (this.JA && this.autoScrollInterval > 0f && XLF.HA.YA - this.lastScrollTime > this.autoScrollInterval)
			{
				this.ScrollNext();
				this.lastScrollTime = (float)XLF.HA.YA;
			}
		}

		public void PA(bool shouldAutoScroll)
		{
			this.JA = shouldAutoScroll;
			this.lastScrollTime = (float)XLF.HA.YA;
		}

		public void NA(List<KEF> listHeroSelectionData, float autoScrollTime = 0f, float scaleFactor = 1f, int extraItems = 0)
		{
			this.autoScrollInterval = autoScrollTime;
			this.entries.Clear();
			// Spacing is between 540 and 600 times scaleFactor, placed by the value MathMx.Z
			// derives from THA.EA; the cast truncates. At spacing 600, integer division gives a
			// drag threshold of 85.
			this.itemSpacing = (int)Mathf.Lerp(540f * scaleFactor, 600f * scaleFactor, MathMx.Z(THA.EA, 1f, 1.33f, 0f, 1f));
			this.dragThreshold = this.itemSpacing / 7;
			for (int i = 0; i < listHeroSelectionData.Count; i++)
			{
				KEF heroSelectionData = listHeroSelectionData[i];
				this.entries.Add(heroSelectionData);
			}
			// When wrapping, starts ten full laps in, so scrolling back rarely crosses zero. With 4
			// entries and extraItems 1 the index is 41, which shows entry 1. Without wrapping it
			// starts at extraItems.
			this.currentIndex = this.IA ? listHeroSelectionData.Count * 10 + extraItems : extraItems;
			// Snaps straight to the starting position so the carousel does not animate in from its
			// previous position.
			this.FA.anchoredPosition = new Vector2((float)(-this.itemSpacing * this.currentIndex), 0f);
			int num = Mathf.RoundToInt(-this.FA.anchoredPosition.x / (float)this.itemSpacing);
			this.visibleIndices = new int[]
			{
				num - 1,
				num,
				num + 1
			};
			this.RefreshVisibleItems();
			this.UpdateCenterPercentages(this.FA.anchoredPosition.x);
			this.isInitialized = true;
			this.isDragging = false;
		}

		private void RefreshVisibleItems()
		{
			this.EnsureItemViews();
			for (int i = 0; i < this.visibleIndices.Length; i++)
			{
				int num = this.visibleIndices[i];
				// Slot i shows entry visibleIndices[i] and sits at spacing times that index, where
				// FA's offset brings the centre one into view.
				KEF heroSelectionData = this.entries[Math.Abs(num % this.entries.Count)];
				this.itemViews[i].HA(heroSelectionData);
				this.itemViews[i].CA.anchoredPosition = new Vector2((float)(this.itemSpacing * num), 0f);
				this.itemViews[i].RA.SetActive(true);
			}
		}

		private void EnsureItemViews()
		{
			// The three views are created together on first use, so checking slot 0 is enough.
			if (this.itemViews[0] != null)
			{
				return;
			}
			for (int i = 0; i < 3; i++)
			{
				this.itemViews[i] = this.CreateItemView();
			}
		}

		private AEF CreateItemView()
		{
			RectTransform rectTransform = UnityEngine.Object.Instantiate<RectTransform>(this.AA);
			rectTransform.transform.SetParent(this.FA);
			// SetParent keeps the world transform by default, so the scale is reset to match the
			// container.
			rectTransform.transform.localScale = Vector3.one;
			return rectTransform.GetComponent<AEF>();
		}

		private void UpdateCenterPercentages(float xAxisMovement)
		{
			for (int i = 0; i < this.itemViews.Length; i++)
			{
				int num = -this.itemSpacing * this.visibleIndices[i];
				float num2 = Math.Abs(num - xAxisMovement);
				// 1 at the centre, 0 one spacing away and negative beyond; with spacing 600 and an
				// offset of 150, this gives 0.75.
				float num3 = 1f - num2 / (float)this.itemSpacing;
				AEF aef = this.itemViews[i];
				aef.GA(num3);
			}
		}

		private void ScrollNext()
		{
			// Without wrapping, movement stops at the ends.
			if (this.currentIndex >= this.entries.Count - 1 && !this.IA)
			{
				return;
			}
			this.currentIndex++;
			this.NotifySelectionChanged();
		}

		private void ScrollPrevious()
		{
			if (this.currentIndex <= 0 && !this.IA)
			{
				return;
			}
			this.currentIndex--;
			this.NotifySelectionChanged();
		}

		public void FF(int index)
		{
			if (index < 0 || index >= this.entries.Count)
			{
				return;
			}
			// Steps forward until the wrapped index matches, then jumps there without easing.
			while (Math.Abs(this.currentIndex % this.entries.Count) != index)
			{
				this.currentIndex++;
			}
			int num = -this.itemSpacing * this.currentIndex;
			this.FA.anchoredPosition = new Vector2((float)num, 0f);
		}

		private void NotifySelectionChanged()
		{
			GVN.I<int>(this.XA, Math.Abs(this.currentIndex % this.entries.Count));
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			this.isDragging = true;
			this.dragStartPosition = eventData.position;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			Vector2 vector = eventData.position - this.dragStartPosition;
			if (Mathf.Abs(vector.x) > (float)this.dragThreshold)
			{
				// A swipe past the threshold steps once plus once per full spacing travelled: with
				// spacing 600, a swipe of -1300 gives 2 extra, so three steps forward. A rightward
				// swipe steps back.
				int num = Mathf.FloorToInt(Mathf.Abs(vector.x) / (float)this.itemSpacing);
				if (vector.x > 0f)
				{
					this.ScrollPrevious();
					for (int i = 0; i < num; i++)
					{
						this.ScrollPrevious();
					}
				}
				else
				{
					this.ScrollNext();
					for (int j = 0; j < num; j++)
					{
						this.ScrollNext();
					}
				}
			}
			this.isDragging = false;
		}

		public void OnDrag(PointerEventData eventData)
		{
			if (!this.IA)
			{
				// Without wrapping, a drag that would carry FA past the first or last item's
				// position is ignored.
				int num = -this.itemSpacing * 0;
				int num2 = -this.itemSpacing * (this.entries.Count - 1);
				Vector2 vector = this.FA.anchoredPosition + new Vector2(eventData.delta.x, 0f);
				if (vector.x > (float)num || vector.x < (float)num2)
				{
					return;
				}
			}
			this.FA.anchoredPosition += new Vector2(eventData.delta.x * THA.CA, 0f);
		}

		[SerializeField]
		[UsedImplicitly]
		private RectTransform AA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform FA;

		[SerializeField]
		[UsedImplicitly]
		private bool IA;

		[SerializeField]
		[UsedImplicitly]
		private bool JA;

		/// <summary>
		/// Reused views for the left, centre and right positions.
		/// </summary>
		private AEF[] itemViews = new AEF[3];

		private List<KEF> entries = new List<KEF>();

		/// <summary>
		/// NA overwrites this; a value of zero or less turns auto-scrolling off.
		/// </summary>
		private float autoScrollInterval = 3f;

		private int itemSpacing;

		private int currentIndex;

		private bool isInitialized;

		private int[] visibleIndices = new int[3];

		private int dragThreshold;

		private Vector2 dragStartPosition;

		private bool isDragging;

		private float lastScrollTime;
	}
}
