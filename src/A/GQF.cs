using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Sizes its text to the text's preferred width, but never narrower than Z, so a long text
    /// runs past the mask instead of wrapping.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public sealed class GQF : UIBehaviour, ILayoutSelfController
    {
        private int minimumWidth;

        /// <summary>
        /// The least width, in canvas units.
        /// </summary>
        public int Z
        {
            get { return minimumWidth; }
            set
            {
                minimumWidth = value;
                SetDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetDirty();
        }

        public void SetLayoutHorizontal()
        {
            var rect = (RectTransform)transform;
            rect.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, Mathf.Max(minimumWidth, LayoutUtility.GetPreferredWidth(rect)));
        }

        public void SetLayoutVertical()
        {
        }

        private void SetDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild((RectTransform)transform);
        }
    }
}
