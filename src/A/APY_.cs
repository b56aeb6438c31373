/*
 * Runs a recycling scroll list: one LoopScrollItem per keyed config, with only enough T1 views to
 * fill the viewport, kept in a queue and reused. Update lays items out each call; vertical lists
 * use fixed rows, while horizontal ones grow the item nearest the centre toward MaxSize and track
 * it as SelectedIndex. Items that leave the view are parked off-screen and queued again, and QO(i)
 * runs before a visible item's RectTran and Handle are used. Index and MoveTo drive the horizontal
 * scroll position. ScrollCenterSnap separately recentres the child nearest the origin once
 * dragging stops and speed falls below Factor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// 一个简易的scroll循环列表控件
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    /// <typeparam name="T1"></typeparam>
    public sealed partial class LoopScrollList<T0, T1> where T1 : Component, DPY<T0>
    {
        /// <summary>
        /// Template view; its Height, Spacing, MinSize, MaxSize and ScaleDuration drive every
        /// layout sum below.
        /// </summary>
        private readonly T1 Prefab;
        private readonly ScrollRect ScrollView;
        private readonly RectTransform ViewPort;
        private readonly RectTransform Container;
        private readonly bool DisableMask;
        private readonly Action<int> SelectCallback;

        /// <summary>
        /// Read once from ScrollView.vertical; it picks UpdateV or UpdateH and the axis used to
        /// park pooled views.
        /// </summary>
        private bool IsVertical;

        /// <summary>
        /// 选中回调
        /// </summary>
        public event Action OnSelect;

        /// <summary>
        /// Fills Map in the given order, so list indexes follow the enumeration order of
        /// configsMap.
        /// </summary>
        public LoopScrollList(IEnumerable<KeyValuePair<string, T0>> configsMap, RectTransform prefabContainer, ScrollRect scroll, RectTransform container, bool disableMask, Action<int> cb)
        {
            Prefab = prefabContainer.GetComponent<T1>();
            ScrollView = scroll;
            ViewPort = scroll.GetComponent<RectTransform>();
            IsVertical = ScrollView.vertical;
            Container = container;
            DisableMask = disableMask;
            SelectCallback = cb;
            foreach (var item in configsMap)
            {
                Map.Add(new LoopScrollItem<T0, T1>()
                {
                    Key    = item.Key,
                    Config = item.Value,
                    Scale  = 0
                });
            }

            // Pool size is the viewport length over one item's length, and the loop below rounds
            // it up: a viewport 650 high with Height 90 and Spacing 10 gives 6.5, so i runs 0 to 6
            // and 7 views are made.
            var num = IsVertical ? ViewPort.rect.height / (Prefab.Height + Prefab.Spacing) :
                    ViewPort.rect.width / Prefab.MinSize;

            // Clears the container first so only pooled views remain under it.
            UIUtils.DestroyChildren(Container);
            for (var i = 0; i < num; i++)
            {
                All.Enqueue(Alloc());
            }
        }

        /// <summary>
        /// 所有数据信息
        /// </summary>
        private readonly List<LoopScrollItem<T0, T1>> Map = new List<LoopScrollItem<T0, T1>>();

        /// <summary>
        /// 对象池
        /// </summary>
        private readonly Queue<T1> All = new Queue<T1>();

        /// <summary>
        /// Stays -1 until Index or a horizontal Update sets it.
        /// </summary>
        private int SelectedIndex = -1;

        public int GetSelectedIndex
        {
            get { return SelectedIndex; }
        }

        public List<LoopScrollItem<T0, T1>> GetItems
        {
            get { return Map; }
        }

        /// <summary>
        /// Replaces configs by position and needs exactly Map.Count entries; only items that
        /// currently hold a view get EN, and the rest take the new config when next shown.
        /// </summary>
        public void Update(List<T0> configs)
        {
            if (configs.Count != Map.Count)
            {
                throw new Exception("Update configurations failed, provide the same number of configurations!");
            }

            for (var i = 0; i < configs.Count; i++)
            {
                var item = Map[i];
                item.Config = configs[i];
                if (item.Handle != null)
                {
                    item.Handle.EN(item.Config);
                }
            }
        }

        /// <summary>
        /// 构造
        /// </summary>
        /// <returns></returns>
        private T1 Alloc()
        {
            var tran = UnityEngine.Object.Instantiate(Prefab.transform);
            if (DisableMask)
            {
                UIUtils.SetMaskable(tran, false); // maskable setting
            }

            tran.SetParent(Container, false);
            // Parks the new view 5000 units off the scroll axis so it stays out of sight until
            // laid out.
            tran.localPosition = IsVertical ? Vector3.right * 5000f : Vector3.up * 5000f;
            var item = tran.GetComponent<T1>();
            return item;
        }

        /// <summary>
        /// Sends every view back to the pool; slots without a view are skipped by Destroy.
        /// </summary>
        public void RecycleAll()
        {
            for (var i = 0; i < Map.Count; i++)
            {
                Destroy(i);
            }
        }

        /// <summary>
        /// Snaps the selection with no animation: the target gets scale 1 and the rest 0, then
        /// Update lays them out. Update treats SelectedIndex as its target, so the item stays at
        /// full size.
        /// </summary>
        public void Index(int i)
        {
            if (i >= Map.Count)
            {
                return;
            }

            SelectedIndex = i;

            var count = Map.Count;
            for (var j = 0; j < count; j++)
            {
                var item = Map[j];
                item.Scale = j == i ? 1 : 0;
            }

            Update();

            // Runs after Update so GetHorizontalIndex reads fresh Position values.
            ScrollView.horizontalNormalizedPosition = GetHorizontalIndex(i);
        }

        /// <summary>
        /// 移动到目标方位
        /// </summary>
        /// <param name="pos"></param>
        /// <param name="duration"></param>
        public IEnumerator MoveTo(int pos, float duration)
        {
            //目标位置和当前选中位置相同
            if (pos == GetSelectedIndex || pos >= Map.Count)
            {
                yield break;
            }

            // Speed is one MinSize step in normalized units per duration: MinSize 100, container
            // 1600 and viewport 600 give 0.1, so with duration 0.5 the bar moves 0.2 per second.
            var progress = Prefab.MinSize / (Container.rect.width - ViewPort.rect.width);
            var progressForBar = progress / duration; //滚动条滚动速度
            // This loop never calls Update, so it ends only when Update runs elsewhere and grows
            // Map[pos] to full scale, which happens once pos has become the item nearest the
            // centre.
            while (Map[pos].Scale < 1f)
            {
                var horizontalDelta = Time.unscaledDeltaTime * progressForBar;
                var fromFloat       = ScrollView.horizontalNormalizedPosition;
                var toFloat         = GetHorizontalIndex(pos);
                ScrollView.horizontalNormalizedPosition = Mathf.MoveTowards(fromFloat, toFloat, horizontalDelta);
                yield return null;
            }
        }

        /// <summary>
        /// Gives the normalized position that centres the item: Position 400, size 200, viewport
        /// 600 and container 1600 give (400 - 200) / 1000 = 0.2; Clamp01 pins items near either
        /// end.
        /// </summary>
        private float GetHorizontalIndex(int index)
        {
            var item  = Map[index];
            var size  = Mathf.Lerp(Prefab.MinSize, Prefab.MaxSize, item.Scale);
            var width = ViewPort.rect.width;
            return Mathf.Clamp01((item.Position + (size - width) * 0.5f) / (Container.rect.width - width));
        }

        /// <summary>
        /// 刷新界面
        /// </summary>
        public void Update()
        {
            if (IsVertical)
            {
                UpdateV();
            }
            else
            {
                UpdateH();
            }
        }

        /// <summary>
        /// 横向刷新界面
        /// </summary>
        private void UpdateH()
        {
            var deltaTime  = Time.unscaledDeltaTime;
            var localPos   = Container.localPosition.x; //刷新前的坐标
            var halfWidth  = ViewPort.rect.width * 0.5f;
            // Left padding that puts a full-size first item in the middle of the viewport: a
            // viewport 600 wide with MaxSize 200 starts the first item at 200.
            var horizontal = halfWidth - Prefab.MaxSize * 0.5f;
            var position   = horizontal;
            var minDis     = float.MaxValue;
            var destIndex  = SelectedIndex;

            //根据坐标，放大中间的item
            SelectedIndex = 0;
            for (var i = 0; i < Map.Count; i++)
            {
                var item   = Map[i];
                var isMax  = i == destIndex;
                // Grows the previous selection and shrinks the others at 1/ScaleDuration per
                // second: with ScaleDuration 0.25 and a 0.05 s frame, each step is 0.2, so a full
                // change takes five such frames.
                item.Scale = Mathf.MoveTowards(item.Scale, isMax ? 1 : 0, deltaTime / Prefab.ScaleDuration);
                var size   = Mathf.Lerp(Prefab.MinSize, Prefab.MaxSize, item.Scale);
                var size2  = size * .5f;
                item.Position = position;
                position      = position + size;
                // Distance of the item's centre from the container's zero point after the scroll
                // offset; the smallest one becomes the new SelectedIndex.
                var actualPosition = Mathf.Abs(item.Position + size2 + localPos);
                if (actualPosition < minDis)
                {
                    SelectedIndex = i;
                    minDis        = actualPosition;
                }

                //检查当前item是否已经完全在视野之外
                if (actualPosition - size2 > halfWidth)
                {
                    // Off-view items hand their view back but still add their size to position, so
                    // the later items keep their places.
                    Destroy(i);
                    continue;
                }

                QO(i);
                item.RectTran.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, 0f, Container.rect.height);
                item.RectTran.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, item.Position, size);
                item.Handle.IN(item.Scale);
            }

            //选中位置改变时触发回调
            if (destIndex != SelectedIndex)
            {
                JYY.Z(OnSelect);
            }

            // Right padding equals the left, so the last item can also reach the centre.
            Container.sizeDelta = new Vector2(position + horizontal, ViewPort.rect.height);
        }

        /// <summary>
        /// 自上而下刷新界面
        /// </summary>
        private void UpdateV()
        {
            var localPos = Container.localPosition.y;
            var Height   = ViewPort.rect.height * 0.5f;
            for (var i = 0; i < Map.Count; i++)
            {
                var item = Map[i];
                var size   = Prefab.Height * 0.5f;
                // Fixed rows: Height 90 and Spacing 10 put row 2 at 210.
                item.Position = (Prefab.Height + Prefab.Spacing) * i + Prefab.Spacing;
                //检查当前item是否已经在可视区之外
                var y = System.Math.Abs(localPos - (item.Position + size));
                // Keeps rows within half the viewport plus half a row, widened by a quarter while
                // TXO.QO is true.
                if (y >= Height * (TXO.QO ? 1.25f : 1f) + size)
                {
                    Destroy(i);
                    continue;
                }

                QO(i);
                item.RectTran.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Top, item.Position, Prefab.Height);
                item.RectTran.SetInsetAndSizeFromParentEdge(RectTransform.Edge.Left, 0f, Container.rect.width);
            }

            // Content height, never below the viewport: 20 rows of 90 with Spacing 10 give 2010.
            var cnt    = Map.Count * (Prefab.Height + Prefab.Spacing) + Prefab.Spacing;
            var height = Mathf.Max(cnt, ViewPort.rect.height);
            Container.sizeDelta = new Vector2(ViewPort.rect.width, height);
        }

        /// <summary>
        /// Does nothing when the slot holds no view, so repeated calls never queue the same view
        /// twice.
        /// </summary>
        private void Destroy(int i)
        {
            var config = Map[i];
            var handler = config.Handle;
            if (handler == null)
            {
                return;
            }

            var tran = config.RectTran;
            // Parks the view on the same off-screen spot Alloc uses before it re-enters the pool.
            tran.localPosition = IsVertical ? Vector3.right * 5000f : Vector3.up * 5000f;
            All.Enqueue(handler);
            handler.CA();
            config.Handle = null;
            config.RectTran = null;
        }
    }

    /// <summary>
    /// 数据对象包装
    /// </summary>
    /// <typeparam name="T0"></typeparam>
    /// <typeparam name="T1"></typeparam>
    public sealed class LoopScrollItem<T0, T1> where T1 : class
    {
        public string Key;
        public T0     Config;

        /// <summary>
        /// 缩放进度（0到1）
        /// </summary>
        public float Scale;

        /// <summary>
        /// 实际item的坐标位置
        /// </summary>
        public float Position;

        public T1 Handle;

        public RectTransform RectTran;

        /// <summary>
        /// True while a pooled view is attached to this data.
        /// </summary>
        public bool IsCreated
        {
            get { return Handle != null; }
        }
    }

    /// <summary>
    /// 滑动停止后将最靠近中间的子项居中
    /// </summary>
    public sealed class ScrollCenterSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IInitializePotentialDragHandler
    {
        /// <summary>
        /// 滑动模拟视差效果部分
        /// </summary>
        public RectTransform MaskPanel;

        /// <summary>
        /// 滑动速度低于该值时开始居中
        /// </summary>
        public float Factor;

        /// <summary>
        /// 滑动的内容
        /// </summary>
        public RectTransform Content;

        private Transform Root;
        private ScrollRect RectView;
        private bool BeginDrag;
        /// <summary>
        /// Blocks a second snap until Sync or a new potential drag clears it.
        /// </summary>
        private bool IsMoving;
        /// <summary>
        /// Focus child index from Sync; -1 means snap to the nearest child.
        /// </summary>
        private int Index = -1;

        private void Awake()
        {
            RectView = GetComponent<ScrollRect>();
            Root     = transform;
            // Focuses child 0 on the first snap.
            Sync(0);
        }

        //在Update中要保持和focus同步
        private void Update()
        {
            // Snapping waits for the drag to end and for horizontal speed to drop to Factor or
            // below.
            if (IsMoving || BeginDrag || Mathf.Abs(RectView.velocity.x) > Factor)
            {
                return;
            }

            int count    = Content.childCount;
            int minIndex = -1;
            float minDis = float.MaxValue;
            for (int i = 0; i < count; i++)
            {
                Transform t   = Content.GetChild(i);
                // Distance in this object's local space between the child and its origin on x.
                float tempDis = Mathf.Abs(Root.InverseTransformPoint(t.position).x); //（转化局部坐标进行判断)
                if (tempDis < minDis)
                {
                    minIndex = i; //得到在最中间的item
                    minDis   = tempDis;
                }
            }

            // No children means nothing to snap, and IsMoving stays false.
            if (minIndex < 0)
            {
                return;
            }

            IsMoving = true;
            // A focus set by Sync wins over the nearest child, and only once. Delta moves the
            // content so that this child lands on this object's origin.
            Delta(Root.InverseTransformPoint(Content.GetChild(Index >= 0 ? Index : minIndex).position).x); //归位到中间位置
            // The panel is given zero width once the snap lands.
            MaskPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 0); //隐藏MaskPanel
            Index = -1;
        }

        //需在对content赋值后调用这个方法
        public void Sync(int focus)
        {
            // Widens the panel to the content, then Delta brings content x back to 0 and moves the
            // panel the opposite way.
            MaskPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Content.rect.width); //MaskPanel宽度与内容一致
            Delta(Content.localPosition.x);
            Index    = focus;
            IsMoving = false;
        }

        public void OnPointerEvent(PointerEventData eventData)
        {
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // While true, Update skips snapping.
            BeginDrag = true;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            BeginDrag = false;
        }

        /// <summary>
        /// 内容左移dx，MaskPanel右移dx
        /// </summary>
        /// <param name="dx"></param>
        private void Delta(float dx)
        {
            // Content and MaskPanel move by equal and opposite amounts.
            Vector3 pos1 = Content.localPosition;
            pos1.x -= dx;
            Content.localPosition = pos1;
            Vector3 pos2 = MaskPanel.localPosition;
            pos2.x += dx;
            MaskPanel.localPosition = pos2;
        }

        public void OnInitializePotentialDrag(PointerEventData eventData)
        {
            // Content x is reset to 0 here as well. A new snap can run once no drag is under way
            // and the speed drops.
            IsMoving  = false;
            // Lets the panel show again at full content width before the drag moves anything.
            MaskPanel.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Content.rect.width); //控制MaskPanel正常显示
            Delta(Content.localPosition.x);
        }
    }
}
