/*
 * Two scroll views that keep UI cells only for entries near the visible area. ChameleonScrollV
 * lays entries out as a grid sized from the first entry's data and pools cells per prefab.
 * ChameleonScroll lays out a vertical list whose cell heights come from a sizing cell, or a
 * horizontal strip whose cell nearest the centre grows and becomes the selection. On each
 * SetContent both compute positions, give pooled cells to entries in view (EnableItem) and park
 * and pool the cells of entries out of view (DisableItem). Layout only changes when SetContent
 * runs, directly or through Select or Up.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace A
{
    /// <summary>
    /// Grid scroll area that keeps only the visible cells instantiated.
    /// Cells that leave the viewport are moved out of sight and pooled per prefab.
    /// </summary>
    public sealed class ChameleonScrollV<V, T> where V : TQF where T : UnityEngine.Component, WQF<V>
    {
        /// <summary>
        /// Hidden cells stay active and are moved this far right (column-count mode) or up
        /// (row-count mode) to put them out of view.
        /// </summary>
        private const float EdgeDisplacement = 5000f;

        private readonly UnityEngine.RectTransform mViewport;
        private readonly UnityEngine.RectTransform mContent;

        /// <summary>
        /// Passed to GVN.I with the entry index whenever EnableItem gives that entry a cell.
        /// </summary>
        private readonly Action<int> mPostSetContentContentCB;

        private readonly bool mFlipD1;

        private readonly List<Item<V, T>> mItems = new List<Item<V, T>>();

        /// <summary>
        /// Free cells keyed by the prefab they were made from, so an entry only reuses a cell of
        /// its own prefab.
        /// </summary>
        private readonly Dictionary<UnityEngine.RectTransform, System.Collections.Generic.Queue<T>> mPoolByType =
            new Dictionary<UnityEngine.RectTransform, System.Collections.Generic.Queue<T>>();

        /// <summary>
        /// With duplicate keys the later entry wins here, while both stay in mItems.
        /// </summary>
        private readonly Dictionary<string, Item<V, T>> mItemsByID = new Dictionary<string, Item<V, T>>();

        public List<Item<V, T>> items
        {
            get { return mItems; }
        }

        /// <summary>
        /// </summary>
        /// <param name="data"></param>
        /// <param name="aViewport">
        /// The rect transform of the visible area, so that the component can tell
        /// what it's dimensions are.
        /// </param>
        /// <param name="aContent">
        /// The rect transform that directly contains all cells.
        /// </param>
        /// <param name="flipD1">True - the number of columns follows the viewport width.
        /// False - the number of rows follows the viewport height.
        /// </param>
        /// <param name="postSetContentContentCB"></param>
        public ChameleonScrollV(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, V>> data, UnityEngine.RectTransform aViewport,
            UnityEngine.RectTransform aContent, bool flipD1, System.Action<int> postSetContentContentCB)
        {
            mViewport = aViewport;
            mFlipD1 = flipD1;
            
            mContent = aContent;

            mPostSetContentContentCB = postSetContentContentCB;

            foreach (var keyValuePair in data)
            {
                var item = new Item<V, T>
                {
                    key = keyValuePair.Key,
                    data = keyValuePair.Value
                };
                mItems.Add(item);
                mItemsByID[keyValuePair.Key] = item;
            }

            // Destroys every existing child of the content at once, so the container only holds
            // cells this instance creates.
            ChameleonUtil.GA(mContent);
        }

        private T AddComponent(V data)
        {
            // Created straight under mContent with local values kept, then parked out of view
            // until SetContent positions it.
            var contents = UnityEngine.Object.Instantiate<UnityEngine.RectTransform>(data.Prefab, mContent, false);

            if (mFlipD1)
                contents.localPosition = UnityEngine.Vector3.right * EdgeDisplacement;
            else
                contents.localPosition = UnityEngine.Vector3.up * EdgeDisplacement;

            return contents.GetComponent<T>();
        }

        System.Collections.Generic.Queue<T> GetPoolFor(UnityEngine.RectTransform type)
        {
            System.Collections.Generic.Queue<T> queue;
            if (!mPoolByType.TryGetValue(type, out queue))
            {
                queue = new System.Collections.Generic.Queue<T>();
                mPoolByType[type] = queue;
            }

            return queue;
        }

        public Item<V, T> GetItem(string key)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown key.
            return mItemsByID[key];
        }

        private void EnableItem(int i)
        {
            var item = mItems[i];
            // An entry that already has a cell keeps it, so repeated SetContent calls don't rebind
            // it.
            if (item.content != null)
                return;

            var queue = GetPoolFor(item.data.Prefab);
            T content;
            if (queue.Count > 0)
            {
                content = queue.Dequeue();
            }
            else
            {
                content = AddComponent(item.data);
            }

            content.name = item.key;
            // A pooled cell is renamed to the new entry's key and given its data through WA.
            content.WA(item.data);

            item.crect = content.GetComponent<UnityEngine.RectTransform>();
            item.content = content;

            GVN.I(mPostSetContentContentCB, i);
        }

        private void DisableItem(int i)
        {
            var item = mItems[i];

            var content = item.content;
            if (content == null)
                return;

            var crect = item.crect;
            // Same parking as AddComponent; the cell stays active and is later reused only for
            // entries with the same prefab.
            if (mFlipD1)
                crect.localPosition = UnityEngine.Vector3.right * EdgeDisplacement;
            else
                crect.localPosition = UnityEngine.Vector3.up * EdgeDisplacement;

            GetPoolFor(item.data.Prefab).Enqueue(content);

            item.content = null;
            item.crect = null;
        }

        /// <summary>
        /// Recomputes the grid from the viewport size and the first entry's sizes, spacings and
        /// edges, then resizes mContent to fit every entry. It then walks the cells row by row,
        /// enabling those that overlap the viewport and disabling the rest. Every entry is laid out
        /// with the first entry's values.
        /// </summary>
        public void SetContent()
        {
            if (mItems.Count == 0)
                return;

            var item = mItems[0].data;

            int spacingD1 = item.ZA;
            int spacingD2 = item.VA;
            int edgeD1 = item.BA;
            int edgeD2 = item.MA;
            int edgeD3 = item.KF;
            int edgeD4 = item.AF;

            float viewportD1 = (float) mViewport.rect.width;
            float viewportD2 = (float) mViewport.rect.height;

            int numD1, numD2;
            if (mFlipD1)
            {
                // Counts how many cells fit across, for example a 500 wide viewport with 100 wide
                // cells and 10 spacing gives (500+10)/110 = 4 columns. A viewport smaller than one
                // cell still gives 1 column.
                numD1 = System.Math.Max(1, ((int) viewportD1 + spacingD1) / (item.NA + spacingD1));
                // Rows are the ceiling of entries over columns: 10 entries in 4 columns give
                // (10+3)/4 = 3 rows.
                numD2 = (mItems.Count + (numD1 - 1)) / numD1;
            }
            else
            {
                // Same fit count, taken along the height, when the number of rows follows the
                // viewport.
                numD2 = System.Math.Max(1, ((int) viewportD2 + spacingD2) / (item.PA + spacingD2));
                numD1 = (mItems.Count + (numD2 - 1)) / numD2;
            }

            // Content size covers all cells, with spacing only between them, plus both edges. For
            // example, 4 columns of 100 with spacing 10 and edges of 20 and 20 give 4*110-10+40 =
            // 470.
            int sizeD1 = numD1 * (item.NA + spacingD1) - spacingD1 + edgeD1 + edgeD2;
            int sizeD2 = numD2 * (item.PA + spacingD2) - spacingD2 + edgeD3 + edgeD4;

            mContent.sizeDelta = new UnityEngine.Vector2(sizeD1, sizeD2);

            float posD1 = mContent.localPosition.x;
            float posD2 = mContent.localPosition.y;

            float halfItemD1 = item.NA * 0.5f;
            float halfItemD2 = item.PA * 0.5f;

            float halfViewD1 = viewportD1 * 0.5f;
            // The vertical half-extent is widened by the larger of the two vertical edges, so the
            // test below tolerates that much more overlap.
            float halfViewD2 = viewportD2 * 0.5f + System.Math.Max(edgeD3, edgeD4);

            // top->bottom; left->right;
            int listIndex = 0;
            for (int d2 = 0; d2 < numD2; d2++)
            {
                for (int d1 = 0; d1 < numD1; d1++)
                {
                    // The last row can be partial, so placement stops once every entry has been
                    // handled.
                    if (listIndex >= mItems.Count)
                    {
                        return;
                    }

                    var current = mItems[listIndex];
                    var dist_d1 = d1 * (item.NA + spacingD1) + edgeD1;
                    var dist_d2 = d2 * (item.PA + spacingD2) + edgeD3;

                    // A cell is hidden when it lies more than half its own size beyond the half
                    // viewport on either axis, measured from the content's current local position.
                    // For example, with a half view of 250 and a half cell of 50, a cell centred
                    // 320 from the view centre gives 320-50 = 270 > 250 and is disabled.
                    if (UnityEngine.Mathf.Abs(dist_d1 + halfItemD1 + posD1 - halfViewD1) - halfItemD1 > halfViewD1
                        ||
                        UnityEngine.Mathf.Abs(dist_d2 + edgeD3 - posD2) - halfItemD2 > halfViewD2
                    )
                    {
                        // it's outside the view - hide it if it's on
                        DisableItem(listIndex);
                        listIndex++;
                        continue;
                    }

                    // it's inside the view - show it.
                    EnableItem(listIndex);
                    // Offsets are set from the content's left and top edges every pass, since a
                    // pooled cell may last have been used in any other slot.
                    current.crect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Left, dist_d1, item.NA);
                    current.crect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Top, dist_d2, item.PA);
                    listIndex++;
                }
            }
        }
    }


    /// <summary>
    /// An entry of ChameleonScrollV.
    /// </summary>
    public sealed class Item<V, T> where T : class
    {
        /// <summary>
        /// Key to look up this item.
        /// </summary>
        public string key;

        /// <summary>
        /// The data associated with this entry.
        /// </summary>
        public V data;

        /// <summary>
        /// Our visual item - instantiated from a prefab.
        /// </summary>
        public T content;

        /// <summary>
        /// Transform for manipulating purposes.
        /// </summary>
        public UnityEngine.RectTransform crect;

        /// <summary>
        /// True only between EnableItem and DisableItem for this entry.
        /// </summary>
        public bool IsVisible
        {
            get { return content != null; }
        }
    }


    /// <summary>
    /// List scroll area that keeps only the visible cells instantiated.
    /// Vertical lists size each cell by its data; horizontal lists grow the selected cell.
    /// </summary>
    public sealed class ChameleonScroll<V, T> where T : UnityEngine.Component, LQF<V>
    {
        /// <summary>
        /// Hidden cells are moved this far right in vertical lists and up in horizontal strips
        /// instead of being deactivated.
        /// </summary>
        private const float EdgeDisplacement = 5000f;

        private readonly T cellPrefab;
        private readonly UnityEngine.UI.ScrollRect contentScrollRect;
        private readonly UnityEngine.RectTransform contentArea;

        private readonly UnityEngine.RectTransform container;

        private readonly bool disableMasking;

        private readonly Action<int> mPostSetContentContentCB;

        /// <summary>
        /// Read from ScrollRect.vertical once, in the constructor; it chooses between vertical list
        /// layout and horizontal strip layout.
        /// </summary>
        private bool _isVertical;

        /// <summary>
        /// True when the container's pivot is at the bottom; vertical lists then stack from the
        /// last entry upward from the bottom edge.
        /// </summary>
        private bool _isReverse;

        /// <summary>
        /// One cell kept out of the pool and never given to an entry; its FKF results give each
        /// entry's height in vertical layouts and in GetItemSize.
        /// </summary>
        private T sizingCell;

        private bool _cellWidthSet;

        public event System.Action OnSelectionChanged;

        private readonly System.Collections.Generic.List<ScrollItem<V, T>> items = new System.Collections.Generic.List<ScrollItem<V, T>>();

        /// <summary>
        /// One shared pool, all instantiated from cellPrefab.
        /// </summary>
        private readonly System.Collections.Generic.Queue<T> pool = new System.Collections.Generic.Queue<T>();

        /// <summary>
        /// Stays -1 until Select or a horizontal layout sets it; Data reads items at this index.
        /// </summary>
        private int currentItemIndex = -1;

        public ChameleonScroll(System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, V>> entries, UnityEngine.RectTransform content,
            UnityEngine.UI.ScrollRect scroll, UnityEngine.RectTransform container, bool disableMasking, System.Action<int> postSetContentContentCB)
        {
            // The caller's content transform is the template for every cell.
            cellPrefab = content.GetComponent<T>();
            contentScrollRect = scroll;
            contentArea = scroll.GetComponent<UnityEngine.RectTransform>();
            _isVertical = contentScrollRect.vertical;
            this.container = container;
            this.disableMasking = disableMasking;
            mPostSetContentContentCB = postSetContentContentCB;

            UnityEngine.Vector2 pivot = this.container.pivot;
            // Mathf.Approximately treats a pivot y very near 0 as the bottom.
            _isReverse = UnityEngine.Mathf.Approximately(pivot.y, 0f);

            float totalItemSize = 0f;
            var totalItems = 0;
            foreach (var entry in entries)
            {
                items.Add(new ScrollItem<V, T>
                {
                    key = entry.Key,
                    data = entry.Value,
                    ratio = 0f
                });

                // Summed only to estimate how many cells fit on screen; the total isn't kept.
                totalItemSize += cellPrefab.FKF(entry.Value) + cellPrefab.Spacing;
                totalItems++;
            }

            var averageItemSize = totalItemSize / items.Count;
            float visibleItems;
            if (_isVertical)
                visibleItems = contentArea.rect.height / (averageItemSize + cellPrefab.Spacing);
            else
                visibleItems = contentArea.rect.width / cellPrefab.MinSize;
            // The cell count stays a float and the loop runs for every integer below it. For
            // example, 20 entries, a 500 high viewport and an average of 110 with spacing 10 give
            // 500/120 ≈ 4.17, so 5 cells.
            var cellCount = UnityEngine.Mathf.Clamp(totalItems, 1f, visibleItems);
            ChameleonUtil.GA(this.container);

            // Each new cell replaces sizingCell and the previous one goes to the pool, so n cells
            // end as n-1 pooled plus one sizingCell.
            for (var index = 0; index < cellCount; index++)
            {
                var cell = CreateCell();
                if (sizingCell != null)
                    pool.Enqueue(sizingCell);
                sizingCell = cell;
            }
        }

        public int CurrentIndex
        {
            get { return currentItemIndex; }
        }

        public V Data
        {
            get { return items[currentItemIndex].data; }
        }

        public System.Collections.Generic.List<ScrollItem<V, T>> Items
        {
            get { return items; }
        }

        public int GetItemSize(V data)
        {
            // Measured on sizingCell, then the prefab's spacing is added.
            int size = sizingCell.FKF(data);
            return size + cellPrefab.Spacing;
        }

        public void Add(string key, V data)
        {
            items.Add(new ScrollItem<V, T>
            {
                key = key,
                data = data,
                ratio = 0f
            });
        }

        /// <summary>
        /// Updates entries in place by position. Existing slots get the new data, and slots that
        /// are showing a cell are rebound through IKF. Extra data is appended without a cell, and
        /// surplus slots are disabled to return their cells before being removed. Existing slots
        /// keep their keys.
        /// </summary>
        public void SetData(System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<string, V>> data)
        {
            for (var i = 0; i < data.Count; i++)
            {
                var entry = data[i];
                if (i >= items.Count)
                {
                    Add(entry.Key, entry.Value);
                }
                else
                {
                    var item = items[i];
                    item.data = entry.Value;
                    if (item.content != null)
                        item.content.IKF(item.data);
                }
            }

            if (data.Count < items.Count)
            {
                for (var i = data.Count; i < items.Count; i++)
                    DisableItem(i);

                items.RemoveRange(data.Count, items.Count - data.Count);
            }
        }

        private T CreateCell()
        {
            // Instantiated under the container with local values kept; when disableMasking is set,
            // masking is turned off on it and all its children.
            UnityEngine.Transform cell = UnityEngine.Object.Instantiate<UnityEngine.Transform>(cellPrefab.transform, container, false);
            if (disableMasking)
                ChameleonUtil.SetMaskable(cell, false);

            if (_isVertical)
                cell.localPosition = UnityEngine.Vector3.right * EdgeDisplacement;
            else
                cell.localPosition = UnityEngine.Vector3.up * EdgeDisplacement;

            return cell.GetComponent<T>();
        }

        /// <summary>
        /// Jumps straight to the selection: ratios are set to 1 or 0 without animation, and the
        /// layout is rebuilt so positions match. Only then is the normalized position computed, so
        /// the cell ends up centred.
        /// </summary>
        public void Select(int index)
        {
            currentItemIndex = index;
            for (var i = 0; i < items.Count; i++)
                items[i].ratio = i == index ? 1 : 0;

            SetContent();
            if (_isVertical)
                contentScrollRect.verticalNormalizedPosition = VerticalPositionOf(index);
            else
                contentScrollRect.horizontalNormalizedPosition = HorizontalPositionOf(index);
        }

        public void ResetPosition()
        {
            SetNormalizedPosition(0f);
        }

        /// <summary>
        /// Stops inertia, then moves the content along y by deltaMove. Near either end the move is
        /// limited to the distance left. With 1000 units of range at normalized position 0.05, an
        /// upward move is capped at 0.05*1000 = 50; at 0.95, a downward move is capped at
        /// (0.95-1)*1000 = -50.
        /// </summary>
        public void Up(float deltaMove)
        {
            contentScrollRect.StopMovement();
            var yPosition = contentScrollRect.verticalNormalizedPosition;
            // Scrollable range: how much taller the container is than the viewport.
            var minMovement = container.rect.height - contentArea.rect.height;

            if (UnityEngine.Mathf.Abs(yPosition) < 0.1f && deltaMove > 0)
                deltaMove = System.Math.Min(yPosition * minMovement, deltaMove);
            else if (UnityEngine.Mathf.Abs(yPosition) > 0.9f && deltaMove < 0)
                deltaMove = System.Math.Max((yPosition - 1) * minMovement, deltaMove);

            contentScrollRect.content.anchoredPosition += UnityEngine.Vector2.up * deltaMove;
            SetContent();
        }

        public void SetNormalizedPosition(float position)
        {
            if (_isVertical)
                contentScrollRect.verticalNormalizedPosition = position;
            else
                contentScrollRect.horizontalNormalizedPosition = position;
        }

        /// <summary>
        /// Coroutine that moves the horizontal normalized position toward the target entry, at one
        /// MinSize width per duration. The loop ends only when the target's ratio reaches 1. Only
        /// Select or LayoutHorizontal raise ratio, so SetContent has to keep running while this
        /// moves the strip.
        /// </summary>
        public System.Collections.IEnumerator ScrollTo(int index, float duration)
        {
            if (index == CurrentIndex)
                yield break;

            // One MinSize cell as a fraction of the scrollable width: MinSize 100 over 1400-400 =
            // 1000 gives 0.1 per duration.
            float distance = cellPrefab.MinSize / (container.rect.width - contentArea.rect.width);
            float speed = distance / duration;

            while (items[index].ratio < 1f)
            {
                float step = UnityEngine.Time.unscaledDeltaTime * speed;
                float current = contentScrollRect.horizontalNormalizedPosition;
                // Recomputed every frame because cell sizes and positions shift as ratios animate.
                float target = HorizontalPositionOf(index);
                contentScrollRect.horizontalNormalizedPosition = UnityEngine.Mathf.MoveTowards(current, target, step);
                yield return null;
            }
        }

        /// <summary>
        /// Normalized position that centres the entry in the viewport, clamped to 0..1. For
        /// example, position 300, size 200, viewport 400 and container 1400 give
        /// (300+(200-400)/2)/1000 = 0.2.
        /// </summary>
        private float HorizontalPositionOf(int index)
        {
            var item = items[index];
            float size = UnityEngine.Mathf.Lerp(cellPrefab.MinSize, (float) cellPrefab.MaxSize, item.ratio);
            float viewport = contentArea.rect.width;
            return UnityEngine.Mathf.Clamp01((item.position + (size - viewport) * 0.5f) / (container.rect.width - viewport));
        }

        private float VerticalPositionOf(int index)
        {
            var item = items[index];
            int size = sizingCell.FKF(item.data);
            float viewport = contentArea.rect.height;
            // Vertical normalized 1 is the top, hence 1 minus the fraction. For example, position
            // 500, height 100, viewport 300 and container 1300 give 1-(500-100)/1000 = 0.6.
            return 1f - UnityEngine.Mathf.Clamp01((item.position - (viewport - size) * 0.5f) / (container.rect.height - viewport));
        }

        public void SetContent()
        {
            // sizingCell is widened to the container's width on the first call only.
            if (!_cellWidthSet)
            {
                UnityEngine.RectTransform rect = sizingCell.GetComponent<UnityEngine.RectTransform>();
                rect.SetSizeWithCurrentAnchors(UnityEngine.RectTransform.Axis.Horizontal, container.rect.width);
                _cellWidthSet = true;
            }

            if (_isVertical)
                LayoutVertical();
            else
                LayoutHorizontal();
        }

        /// <summary>
        /// Moves each ratio toward 1 for the entry selected before this call and toward 0 for the
        /// rest, one full change per ScaleDuration. Cells are laid left to right with widths lerped
        /// from MinSize to MaxSize. The new selection is the entry whose centre, offset by the
        /// container's x, is closest to zero.
        /// </summary>
        private void LayoutHorizontal()
        {
            float deltaTime = UnityEngine.Time.unscaledDeltaTime;
            float posX = container.localPosition.x;
            float halfViewWidth = contentArea.rect.width * 0.5f;
            // Padding on both ends that lets the first and last cell, at MaxSize, sit in the
            // viewport centre: a 600 wide view and MaxSize 200 give 200.
            float edge = halfViewWidth - cellPrefab.MaxSize * 0.5f;
            float offset = edge;
            float bestDistance = float.MaxValue;
            int previousIndex = currentItemIndex;
            // Reset so the nearest entry found below wins; with no entries it stays 0.
            currentItemIndex = 0;

            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                bool selected = i == previousIndex;
                item.ratio = UnityEngine.Mathf.MoveTowards(item.ratio, selected ? 1 : 0, deltaTime / cellPrefab.ScaleDuration);

                float size = UnityEngine.Mathf.Lerp(cellPrefab.MinSize, (float) cellPrefab.MaxSize, item.ratio);
                float halfSize = size * 0.5f;
                item.position = offset;
                offset += size;

                float distance = UnityEngine.Mathf.Abs(item.position + halfSize + posX);
                if (distance < bestDistance)
                {
                    currentItemIndex = i;
                    bestDistance = distance;
                }

                // Disabled when the cell's nearer side is more than half the viewport width away.
                if (distance - halfSize > halfViewWidth)
                {
                    DisableItem(i);
                }
                else
                {
                    EnableItem(i);
                    item.crect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Top, 0f, container.rect.height);
                    item.crect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Left, item.position, size);
                    item.content.JKF(item.ratio);
                }
            }

            // Fires only when the nearest entry changed; growth toward it starts on the next
            // layout, since selected compares against previousIndex.
            if (previousIndex != currentItemIndex)
                GVN.I(OnSelectionChanged);

            // Width is all cells plus the padding on both sides.
            container.sizeDelta = new UnityEngine.Vector2(offset + edge, contentArea.rect.height);
        }

        /// <summary>
        /// Stacks entries top-down, or bottom-up starting from the last entry when _isReverse, with
        /// Spacing before each entry and after the last. For example, spacing 10 and heights 80 and
        /// 120 place them at 10 and 100, with a total of 230.
        /// </summary>
        private void LayoutVertical()
        {
            float posY = container.localPosition.y;
            float halfViewHeight = contentArea.rect.height * 0.5f;
            int offset = cellPrefab.Spacing;

            for (var i = 0; i < items.Count; i++)
            {
                // In reverse the last entry is placed first, nearest the bottom edge.
                int index = _isReverse ? items.Count - 1 - i : i;
                var item = items[index];
                item.position = offset;
                offset += sizingCell.FKF(item.data) + cellPrefab.Spacing;

                float halfSize = sizingCell.FKF(item.data) * 0.5f;
                float distance;
                // The sign of posY flips with the stacking direction.
                if (_isReverse)
                    distance = System.Math.Abs(posY + item.position + halfSize);
                else
                    distance = System.Math.Abs(posY - (item.position + halfSize));

                bool visible = distance < halfViewHeight + halfSize;
                if (!visible)
                {
                    DisableItem(index);
                }
                else
                {
                    EnableItem(index);
                    var edge = _isReverse ? UnityEngine.RectTransform.Edge.Bottom : UnityEngine.RectTransform.Edge.Top;
                    item.crect.SetInsetAndSizeFromParentEdge(edge, item.position, sizingCell.FKF(item.data));
                    item.crect.SetInsetAndSizeFromParentEdge(UnityEngine.RectTransform.Edge.Left, 0f, container.rect.width);
                }
            }

            // At least the viewport height, so a short list still fills the view.
            float height = UnityEngine.Mathf.Max(offset, contentArea.rect.height);
            container.sizeDelta = new UnityEngine.Vector2(contentArea.rect.width, height);
        }

        /// <summary>
        /// Takes a pooled cell or creates one, gives the entry to it through IKF, then passes the
        /// index to the callback; an entry that already has a cell is left alone.
        /// </summary>
        private void EnableItem(int index)
        {
            var item = items[index];
            if (item.content != null)
                return;

            T content;
            if (pool.Count > 0)
                content = pool.Dequeue();
            else
                content = CreateCell();

            content.name = item.key;
            content.IKF(item.data);
            item.crect = content.GetComponent<UnityEngine.RectTransform>();
            item.content = content;

            GVN.I(mPostSetContentContentCB, index);
        }

        private void DisableItem(int index)
        {
            var item = items[index];
            var content = item.content;
            if (content == null)
                return;

            var crect = item.crect;
            if (_isVertical)
                crect.localPosition = UnityEngine.Vector3.right * EdgeDisplacement;
            else
                crect.localPosition = UnityEngine.Vector3.up * EdgeDisplacement;

            pool.Enqueue(content);
            // EKF is called on the cell after it has been parked and queued.
            content.EKF();

            item.content = null;
            item.crect = null;
        }
    }


    /// <summary>
    /// An entry of ChameleonScroll.
    /// </summary>
    public sealed class ScrollItem<V, T> where T : class
    {
        /// <summary>
        /// Key to look up this item.
        /// </summary>
        public string key;

        /// <summary>
        /// The data associated with this entry.
        /// </summary>
        public V data;

        /// <summary>
        /// How far the cell has grown towards its selected size (0..1).
        /// </summary>
        public float ratio;

        /// <summary>
        /// Offset of the cell inside the container.
        /// </summary>
        public float position;

        /// <summary>
        /// Our visual item - instantiated from a prefab.
        /// </summary>
        public T content;

        /// <summary>
        /// Transform for manipulating purposes.
        /// </summary>
        public UnityEngine.RectTransform crect;

        /// <summary>
        /// True only between EnableItem and DisableItem for this entry.
        /// </summary>
        public bool IsVisible
        {
            get { return content != null; }
        }
    }
}
