using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Frame of a dialog: its size, its look, its title and the close button. Sizes and looks are
    /// set up on the prefab; a size or look the prefab does not list leaves the frame as it is.
    /// </summary>
    public sealed class LHA : MonoBehaviour
    {
        public enum DialogSize
        {
            Default,
            DefaultPlus,
            Medium,
            MediumThin,
            LargeMinus,
            LargeThin
        }

        public enum DialogStyle
        {
            Default,
            CollectBundleDialog,
            CollectBundleDialogFlipped
        }

        [Serializable]
        private sealed class SizeEntry
        {
            public DialogSize Size;
            public Vector2 Dimensions;
        }

        [Serializable]
        private sealed class StyleEntry
        {
            public DialogStyle Style;
            public GameObject Root;
        }

        [SerializeField, UsedImplicitly] private RectTransform frame;
        [SerializeField, UsedImplicitly] private AYA title;
        [SerializeField, UsedImplicitly] private List<SizeEntry> sizes = new List<SizeEntry>();
        [SerializeField, UsedImplicitly] private List<StyleEntry> styles = new List<StyleEntry>();

        private DialogSize size;
        private DialogStyle style;

        public DialogSize XF
        {
            get
            {
                return size;
            }
            set
            {
                size = value;
                foreach (SizeEntry entry in sizes)
                {
                    if (entry.Size == value && frame != null)
                    {
                        frame.sizeDelta = entry.Dimensions;
                    }
                }
            }
        }

        /// <summary>
        /// Shows the root of the chosen look and hides the others.
        /// </summary>
        public DialogStyle LF
        {
            get
            {
                return style;
            }
            set
            {
                style = value;
                foreach (StyleEntry entry in styles)
                {
                    if (entry.Root != null)
                    {
                        entry.Root.SetActive(entry.Style == value);
                    }
                }
            }
        }

        public EQF UF
        {
            set
            {
                if (title != null)
                {
                    title.VF(value);
                }
            }
        }

        /// <summary>
        /// Whether the frame shows its close button; WA is what that button does.
        /// </summary>
        public bool OF { get; set; }

        public Action WA { get; set; }
    }
}
