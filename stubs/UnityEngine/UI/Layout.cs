// Stand-in of Unity's UI layout (UnityEngine.UI): the layout interfaces, LayoutElement, the
// horizontal/vertical/grid groups, LayoutUtility reading the sizes that layout elements report, and
// LayoutRebuilder placing children when the canvases are updated.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial interface ILayoutElement
    {
        void CalculateLayoutInputHorizontal();
        void CalculateLayoutInputVertical();
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
        int layoutPriority { get; }
    }

    public partial interface ILayoutController
    {
        void SetLayoutHorizontal();
        void SetLayoutVertical();
    }

    public partial interface ILayoutGroup : ILayoutController
    {
    }

    public partial interface ILayoutSelfController : ILayoutController
    {
    }

    public partial interface ILayoutIgnorer
    {
        bool ignoreLayout { get; }
    }

    [RequireComponent(typeof(RectTransform))]
    public partial class LayoutElement : UIBehaviour, ILayoutElement, ILayoutIgnorer
    {
        private bool m_IgnoreLayout;
        private float m_MinWidth = -1f;
        private float m_MinHeight = -1f;
        private float m_PreferredWidth = -1f;
        private float m_PreferredHeight = -1f;
        private float m_FlexibleWidth = -1f;
        private float m_FlexibleHeight = -1f;
        private int m_LayoutPriority = 1;

        /// <summary>
        /// Each setter marks the layout dirty even when the value is unchanged. Unity's
        /// LayoutElement only does so on a change.
        /// </summary>
        public virtual bool ignoreLayout { get { return m_IgnoreLayout; } set { m_IgnoreLayout = value; SetDirty(); } }
        public virtual float minWidth { get { return m_MinWidth; } set { m_MinWidth = value; SetDirty(); } }
        public virtual float minHeight { get { return m_MinHeight; } set { m_MinHeight = value; SetDirty(); } }
        public virtual float preferredWidth { get { return m_PreferredWidth; } set { m_PreferredWidth = value; SetDirty(); } }
        public virtual float preferredHeight { get { return m_PreferredHeight; } set { m_PreferredHeight = value; SetDirty(); } }
        public virtual float flexibleWidth { get { return m_FlexibleWidth; } set { m_FlexibleWidth = value; SetDirty(); } }
        public virtual float flexibleHeight { get { return m_FlexibleHeight; } set { m_FlexibleHeight = value; SetDirty(); } }
        public virtual int layoutPriority { get { return m_LayoutPriority; } set { m_LayoutPriority = value; SetDirty(); } }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(GetComponent<RectTransform>());
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            SetDirty();
            base.OnDisable();
        }
    }

    public static partial class LayoutUtility
    {
        public static float GetMinSize(RectTransform rect, int axis) { return axis == 0 ? GetMinWidth(rect) : GetMinHeight(rect); }
        public static float GetPreferredSize(RectTransform rect, int axis) { return axis == 0 ? GetPreferredWidth(rect) : GetPreferredHeight(rect); }
        public static float GetFlexibleSize(RectTransform rect, int axis) { return axis == 0 ? GetFlexibleWidth(rect) : GetFlexibleHeight(rect); }

        public static float GetMinWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.minWidth, 0f); }
        public static float GetMinHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.minHeight, 0f); }
        public static float GetFlexibleWidth(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleWidth, 0f); }
        public static float GetFlexibleHeight(RectTransform rect) { return GetLayoutProperty(rect, e => e.flexibleHeight, 0f); }

        public static float GetPreferredWidth(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minWidth, 0f), GetLayoutProperty(rect, e => e.preferredWidth, 0f));
        }

        public static float GetPreferredHeight(RectTransform rect)
        {
            return Mathf.Max(GetLayoutProperty(rect, e => e.minHeight, 0f), GetLayoutProperty(rect, e => e.preferredHeight, 0f));
        }

        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue)
        {
            ILayoutElement source;
            return GetLayoutProperty(rect, property, defaultValue, out source);
        }

        // Of the enabled layout elements on the object, those with the highest priority that report a
        // value (not negative) decide; among them the largest value wins.
        public static float GetLayoutProperty(RectTransform rect, Func<ILayoutElement, float> property, float defaultValue, out ILayoutElement source)
        {
            source = null;
            if (rect == null)
            {
                return 0f;
            }
            float result = defaultValue;
            int bestPriority = int.MinValue;
            foreach (Component component in rect.GetComponents<Component>())
            {
                ILayoutElement element = component as ILayoutElement;
                if (element == null)
                {
                    continue;
                }
                Behaviour behaviour = component as Behaviour;
                if (behaviour != null && !behaviour.isActiveAndEnabled)
                {
                    continue;
                }
                int priority = element.layoutPriority;
                if (priority < bestPriority)
                {
                    continue;
                }
                float value = property(element);
                if (value < 0f)
                {
                    continue;
                }
                if (priority > bestPriority)
                {
                    result = value;
                    bestPriority = priority;
                    source = element;
                }
                else if (value > result)
                {
                    result = value;
                    source = element;
                }
            }
            return result;
        }
    }

    public static partial class LayoutRebuilder
    {
        private static readonly List<RectTransform> pending = new List<RectTransform>();

        // The outermost object above (or at) rect whose parent chain is all layout groups is queued
        // for a rebuild at the next canvas update.
        public static void MarkLayoutForRebuild(RectTransform rect)
        {
            if (rect == null)
            {
                return;
            }
            RectTransform root = rect;
            Transform parent = rect.parent;
            while (parent != null && HasLayoutGroup(parent))
            {
                RectTransform parentRect = parent as RectTransform;
                if (parentRect == null)
                {
                    break;
                }
                root = parentRect;
                parent = parent.parent;
            }
            // In this stub, rect is still queued when it is its own root and has no controller,
            // and controllers count whether or not they are enabled. Unity queues nothing when
            // rect is its own root without an enabled layout controller.
            if (!HasLayoutController(root) && !ReferenceEquals(root, rect))
            {
                root = rect;
            }
            if (!pending.Contains(root))
            {
                pending.Add(root);
            }
        }

        internal static void RebuildPending()
        {
            RectTransform[] roots = pending.ToArray();
            pending.Clear();
            foreach (RectTransform root in roots)
            {
                if (root != null)
                {
                    ForceRebuildLayoutImmediate(root);
                }
            }
        }

        // Layout inputs are gathered children first, then sizes and positions are set parents first,
        // horizontally and then vertically.
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
            if (layoutRoot == null)
            {
                return;
            }
            CalculateInputs(layoutRoot, true);
            SetLayouts(layoutRoot, true);
            CalculateInputs(layoutRoot, false);
            SetLayouts(layoutRoot, false);
        }

        private static bool HasLayoutGroup(Transform t)
        {
            foreach (Component component in t.GetComponents<Component>())
            {
                Behaviour behaviour = component as Behaviour;
                if (component is ILayoutGroup && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    return true;
                }
            }
            return false;
        }

        private static bool HasLayoutController(Transform t)
        {
            foreach (Component component in t.GetComponents<Component>())
            {
                if (component is ILayoutController)
                {
                    return true;
                }
            }
            return false;
        }

        private static void CalculateInputs(Transform t, bool horizontal)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            // The whole active subtree is walked. Unity stops descending at an object that has
            // neither an enabled layout element nor a layout group.
            for (int i = 0; i < t.childCount; i++)
            {
                CalculateInputs(t.GetChild(i), horizontal);
            }
            foreach (Component component in t.GetComponents<Component>())
            {
                ILayoutElement element = component as ILayoutElement;
                Behaviour behaviour = component as Behaviour;
                if (element == null || (behaviour != null && !behaviour.isActiveAndEnabled))
                {
                    continue;
                }
                if (horizontal)
                {
                    element.CalculateLayoutInputHorizontal();
                }
                else
                {
                    element.CalculateLayoutInputVertical();
                }
            }
        }

        private static void SetLayouts(Transform t, bool horizontal)
        {
            if (!t.gameObject.activeInHierarchy)
            {
                return;
            }
            List<ILayoutController> controllers = new List<ILayoutController>();
            foreach (Component component in t.GetComponents<Component>())
            {
                ILayoutController controller = component as ILayoutController;
                Behaviour behaviour = component as Behaviour;
                if (controller != null && (behaviour == null || behaviour.isActiveAndEnabled))
                {
                    controllers.Add(controller);
                }
            }
            // Self controllers size the object before groups lay out its children.
            controllers.Sort((a, b) => (a is ILayoutSelfController ? 0 : 1).CompareTo(b is ILayoutSelfController ? 0 : 1));
            foreach (ILayoutController controller in controllers)
            {
                if (horizontal)
                {
                    controller.SetLayoutHorizontal();
                }
                else
                {
                    controller.SetLayoutVertical();
                }
            }
            // Children are visited even under an object with no enabled controller. Unity skips
            // such a subtree, since its children form their own layout roots.
            for (int i = 0; i < t.childCount; i++)
            {
                SetLayouts(t.GetChild(i), horizontal);
            }
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract partial class LayoutGroup : UIBehaviour, ILayoutElement, ILayoutGroup
    {
        private RectOffset m_Padding = new RectOffset();
        private TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

        public RectOffset padding
        {
            get { return m_Padding; }
            set { m_Padding = value ?? new RectOffset(); SetDirty(); }
        }

        public TextAnchor childAlignment
        {
            get { return m_ChildAlignment; }
            set { m_ChildAlignment = value; SetDirty(); }
        }

        protected RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        // The active children that take part in the layout.
        protected List<RectTransform> rectChildren
        {
            get
            {
                List<RectTransform> children = new List<RectTransform>();
                Transform t = transform;
                for (int i = 0; i < t.childCount; i++)
                {
                    RectTransform child = t.GetChild(i) as RectTransform;
                    if (child == null || !child.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    bool ignored = false;
                    foreach (Component component in child.GetComponents<Component>())
                    {
                        ILayoutIgnorer ignorer = component as ILayoutIgnorer;
                        Behaviour behaviour = component as Behaviour;
                        if (ignorer != null && ignorer.ignoreLayout && (behaviour == null || behaviour.isActiveAndEnabled))
                        {
                            ignored = true;
                        }
                    }
                    if (!ignored)
                    {
                        children.Add(child);
                    }
                }
                return children;
            }
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        // Sizes are measured from the children every time they are read.
        protected abstract void MeasureAxis(int axis, out float min, out float preferred, out float flexible);

        private float Measure(int axis, int which)
        {
            float min;
            float preferred;
            float flexible;
            MeasureAxis(axis, out min, out preferred, out flexible);
            return which == 0 ? min : which == 1 ? Mathf.Max(min, preferred) : flexible;
        }

        public virtual float minWidth { get { return Measure(0, 0); } }
        public virtual float preferredWidth { get { return Measure(0, 1); } }
        public virtual float flexibleWidth { get { return Measure(0, 2); } }
        public virtual float minHeight { get { return Measure(1, 0); } }
        public virtual float preferredHeight { get { return Measure(1, 1); } }
        public virtual float flexibleHeight { get { return Measure(1, 2); } }
        public virtual int layoutPriority { get { return 0; } }

        protected float GetAlignmentOnAxis(int axis)
        {
            int index = (int)childAlignment;
            return axis == 0 ? (index % 3) * 0.5f : (index / 3) * 0.5f;
        }

        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float required = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float available = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            float surplus = available - required;
            return (axis == 0 ? padding.left : padding.top) + surplus * GetAlignmentOnAxis(axis);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null)
            {
                return;
            }
            rect.SetInsetAndSizeFromParentEdge(axis == 0 ? RectTransform.Edge.Left : RectTransform.Edge.Top, pos, size);
        }

        protected void SetDirty()
        {
            if (IsActive())
            {
                LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        protected override void OnDisable()
        {
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }
    }

    public abstract partial class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        private float m_Spacing;
        private bool m_ChildForceExpandWidth = true;
        private bool m_ChildForceExpandHeight = true;
        private bool m_ChildControlWidth = true;
        private bool m_ChildControlHeight = true;

        /// <summary>
        /// These setters, like padding, childAlignment and the grid's, mark the layout dirty even
        /// when the value is unchanged. Unity's layout groups only do so on a change.
        /// </summary>
        public float spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
        public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; SetDirty(); } }
        public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; SetDirty(); } }
        public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; SetDirty(); } }
        public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; SetDirty(); } }

        protected abstract bool isVertical { get; }

        private void ChildSizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            bool expand = axis == 0 ? childForceExpandWidth : childForceExpandHeight;
            if (control)
            {
                min = LayoutUtility.GetMinSize(child, axis);
                preferred = Mathf.Max(min, LayoutUtility.GetPreferredSize(child, axis));
                flexible = LayoutUtility.GetFlexibleSize(child, axis);
            }
            else
            {
                Vector2 size = child.sizeDelta;
                min = axis == 0 ? size.x : size.y;
                preferred = min;
                flexible = 0f;
            }
            if (expand)
            {
                flexible = Mathf.Max(flexible, 1f);
            }
        }

        protected override void MeasureAxis(int axis, out float min, out float preferred, out float flexible)
        {
            bool alongMain = (axis == 1) == isVertical;
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            min = pad;
            preferred = pad;
            flexible = 0f;
            List<RectTransform> children = rectChildren;
            foreach (RectTransform child in children)
            {
                float cMin;
                float cPreferred;
                float cFlexible;
                ChildSizes(child, axis, out cMin, out cPreferred, out cFlexible);
                if (alongMain)
                {
                    min += cMin + spacing;
                    preferred += cPreferred + spacing;
                    flexible += cFlexible;
                }
                else
                {
                    min = Mathf.Max(min, cMin + pad);
                    preferred = Mathf.Max(preferred, cPreferred + pad);
                    flexible = Mathf.Max(flexible, cFlexible);
                }
            }
            if (alongMain && children.Count > 0)
            {
                min -= spacing;
                preferred -= spacing;
            }
        }

        protected void SetChildrenAlongAxis(int axis, bool vertical)
        {
            float size = axis == 0 ? rectTransform.rect.width : rectTransform.rect.height;
            bool control = axis == 0 ? childControlWidth : childControlHeight;
            List<RectTransform> children = rectChildren;
            float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
            if ((axis == 1) != vertical)
            {
                foreach (RectTransform child in children)
                {
                    float min;
                    float preferred;
                    float flexible;
                    ChildSizes(child, axis, out min, out preferred, out flexible);
                    float childSize = flexible > 0f ? Mathf.Max(min, innerSize) : Mathf.Clamp(innerSize, min, preferred);
                    if (!control)
                    {
                        childSize = preferred;
                    }
                    float start = GetStartOffset(axis, childSize);
                    SetChildAlongAxis(child, axis, start, childSize);
                }
                return;
            }
            float totalMin;
            float totalPreferred;
            float totalFlexible;
            MeasureAxis(axis, out totalMin, out totalPreferred, out totalFlexible);
            float pos = axis == 0 ? padding.left : padding.top;
            float surplus = size - totalPreferred;
            if (totalFlexible <= 0f && surplus > 0f)
            {
                pos = GetStartOffset(axis, totalPreferred - (axis == 0 ? padding.horizontal : padding.vertical));
            }
            float minToPreferred = 0f;
            if (totalMin != totalPreferred)
            {
                minToPreferred = Mathf.Clamp01((size - totalMin) / (totalPreferred - totalMin));
            }
            float perFlexible = totalFlexible > 0f && surplus > 0f ? surplus / totalFlexible : 0f;
            foreach (RectTransform child in children)
            {
                float min;
                float preferred;
                float flexible;
                ChildSizes(child, axis, out min, out preferred, out flexible);
                float childSize = Mathf.Lerp(min, preferred, minToPreferred) + flexible * perFlexible;
                // A child whose size is not controlled still gets its size set here, so
                // force-expand stretches it to fill its slot. Unity leaves that child's size alone
                // and shifts it within the slot by childAlignment.
                SetChildAlongAxis(child, axis, pos, childSize);
                pos += childSize + spacing;
            }
        }
    }

    public partial class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return false; } }
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, false); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, false); }
    }

    public partial class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
        protected override bool isVertical { get { return true; } }
        public override void CalculateLayoutInputVertical() { }
        public override void SetLayoutHorizontal() { SetChildrenAlongAxis(0, true); }
        public override void SetLayoutVertical() { SetChildrenAlongAxis(1, true); }
    }

    public partial class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint
        {
            Flexible,
            FixedColumnCount,
            FixedRowCount
        }

        private Vector2 m_CellSize = new Vector2(100f, 100f);
        private Vector2 m_Spacing = Vector2.zero;
        private Constraint m_Constraint = Constraint.Flexible;
        private int m_ConstraintCount = 2;

        public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; SetDirty(); } }
        public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; SetDirty(); } }
        public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; SetDirty(); } }
        public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Math.Max(1, value); SetDirty(); } }

        // Columns: fixed, derived from a fixed row count, or as many as fit the current width.
        private int Columns(int count)
        {
            if (count == 0)
            {
                return 1;
            }
            switch (constraint)
            {
                case Constraint.FixedColumnCount:
                    return constraintCount;
                case Constraint.FixedRowCount:
                    return Math.Max(1, (count + constraintCount - 1) / constraintCount);
                default:
                    float width = rectTransform.rect.width - padding.horizontal;
                    int fit = Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x));
                    return Math.Max(1, Math.Min(count, fit));
            }
        }

        protected override void MeasureAxis(int axis, out float min, out float preferred, out float flexible)
        {
            int count = rectChildren.Count;
            flexible = 0f;
            if (axis == 0)
            {
                // With FixedRowCount, the minimum width here allows one column. Unity uses the
                // same column count for the minimum and the preferred width.
                int columnsMin = constraint == Constraint.FixedColumnCount ? constraintCount : 1;
                int columnsPreferred = constraint == Constraint.FixedColumnCount ? constraintCount
                    : constraint == Constraint.FixedRowCount ? Math.Max(1, (count + constraintCount - 1) / constraintCount)
                    : Math.Max(1, Mathf.CeilToInt(Mathf.Sqrt(count)));
                min = padding.horizontal + (cellSize.x + spacing.x) * columnsMin - spacing.x;
                preferred = padding.horizontal + (cellSize.x + spacing.x) * columnsPreferred - spacing.x;
                return;
            }
            int columns = Columns(count);
            // With no children, FixedColumnCount and Flexible still give one row here. Unity gives
            // none, so its height is the padding less one spacing.
            int rows = constraint == Constraint.FixedRowCount ? constraintCount : Math.Max(1, (count + columns - 1) / columns);
            min = padding.vertical + (cellSize.y + spacing.y) * rows - spacing.y;
            preferred = min;
        }

        public override void CalculateLayoutInputVertical()
        {
        }

        public override void SetLayoutHorizontal()
        {
            SetCells(0);
        }

        public override void SetLayoutVertical()
        {
            SetCells(1);
        }

        // Cells fill rows left to right, top to bottom, the block aligned by childAlignment.
        private void SetCells(int axis)
        {
            // Unity's grid can also start at another corner and fill by column through startCorner
            // and startAxis. This stub always starts at the upper left and fills by rows.
            List<RectTransform> children = rectChildren;
            int columns = Columns(children.Count);
            int rows = Math.Max(1, (children.Count + columns - 1) / columns);
            int used = axis == 0 ? Math.Min(columns, Math.Max(1, children.Count)) : rows;
            float cell = axis == 0 ? cellSize.x : cellSize.y;
            float gap = axis == 0 ? spacing.x : spacing.y;
            float start = GetStartOffset(axis, used * (cell + gap) - gap);
            for (int i = 0; i < children.Count; i++)
            {
                int index = axis == 0 ? i % columns : i / columns;
                SetChildAlongAxis(children[i], axis, start + index * (cell + gap), cell);
            }
        }
    }
}
