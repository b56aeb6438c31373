/*
 * Sizes the parent's width each frame, in edit mode too, from this object's preferredWidth plus
 * Padding on both sides, held within MinWidth and MaxWidth. The width goes into the parent's
 * LayoutElement if it has one, or else straight into its RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// 根据自身的preferredWidth控制父节点的宽度
    /// </summary>
    [ExecuteInEditMode]
    public sealed class PreferredWidthFitter : MonoBehaviour
    {
        /// <summary>
        /// 最小宽度
        /// </summary>
        public int MinWidth;

        /// <summary>
        /// 最大宽度，0不限制
        /// </summary>
        public int MaxWidth;

        /// <summary>
        /// 在preferredWidth两侧各增加的宽度
        /// </summary>
        public int Padding = 120;

        private RectTransform ParentRect;
        private LayoutElement ParentLayout;
        private ILayoutElement Layout;

        private void Awake()
        {
            Layout = GetComponent<ILayoutElement>();
            // The parent must be a RectTransform; otherwise ParentRect is null and Awake fails on
            // the next line.
            ParentRect = transform.parent as RectTransform;
            ParentLayout = ParentRect.GetComponent<LayoutElement>();
        }

        private void Update()
        {
            var pw = Layout.preferredWidth;
            var width = pw + Padding * 2;
            // preferredWidth 300 with Padding 120 gives 540; MinWidth 600 lifts it to 600, and
            // MaxWidth 0 leaves no upper limit.
            var width2 = Mathf.Clamp(width, MinWidth, MaxWidth > 0 ? MaxWidth : float.MaxValue);
            if (ParentLayout != null)
            {
                ParentLayout.preferredWidth = width2;
            }
            else
            {
                ParentRect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width2);
            }
        }
    }
}
