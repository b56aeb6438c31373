using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Scrolling list of rows that only keeps views for the rows in sight. Rows are laid out along
    /// the scroll direction (vertical unless the scroll rect only scrolls horizontally), each taking
    /// the size its view reports plus the view's spacing; with wrapping, rows that fit side by side
    /// share a line. A view is made from the row template when its row comes into sight, filled,
    /// and reported through the bind callback with the row's index in UA; a row leaving sight gives
    /// its view back.
    /// </summary>
    public sealed class OQF<T, V> where V : MonoBehaviour, LQF<T>
    {
        private readonly RectTransform template;
        private readonly ScrollRect scroll;
        private readonly RectTransform content;
        private readonly bool isWrappingItems;
        private readonly Action<int> onBind;
        private readonly bool vertical;

        private readonly List<float> positions = new List<float>();
        private readonly List<float> offsets = new List<float>();
        private readonly List<float> sizes = new List<float>();

        public List<XQF<T, V>> UA { get; private set; }

        public OQF(IEnumerable<KeyValuePair<string, T>> items, RectTransform template, ScrollRect scroll, RectTransform content, bool isWrappingItems, Action<int> onBind = null)
        {
            this.template = template;
            this.scroll = scroll;
            this.content = content;
            this.isWrappingItems = isWrappingItems;
            this.onBind = onBind;
            this.vertical = scroll == null || scroll.vertical || !scroll.horizontal;

            // Views left over in the content from an earlier list are cleared out.
            if (content != null)
            {
                for (int i = content.childCount - 1; i >= 0; i--)
                {
                    Transform child = content.GetChild(i);
                    if (child != template)
                    {
                        UnityEngine.Object.Destroy(child.gameObject);
                    }
                }
            }
            if (template != null)
            {
                template.gameObject.SetActive(false);
            }

            UA = new List<XQF<T, V>>();
            foreach (KeyValuePair<string, T> item in items)
            {
                UA.Add(new XQF<T, V>(item.Key, item.Value));
            }

            // Views are made by the first KF (the owner calls it each frame, or scrolls with ZA or
            // DA), not here: the bind callbacks read the list from the field the owner keeps it in.
            Layout();
        }

        /// <summary>
        /// Data of the row nearest the middle of the visible area, or the default when the list is
        /// empty.
        /// </summary>
        public T TA
        {
            get
            {
                int index = CentreIndex();
                return index < 0 ? default(T) : UA[index].Z;
            }
        }

        private V TemplateView
        {
            get
            {
                return template != null ? template.GetComponent<V>() : null;
            }
        }

        private float ViewportLength
        {
            get
            {
                RectTransform viewport = scroll != null && scroll.viewport != null ? scroll.viewport : (scroll != null ? scroll.GetComponent<RectTransform>() : null);
                if (viewport == null)
                {
                    return 0f;
                }
                return vertical ? viewport.rect.height : viewport.rect.width;
            }
        }

        private float CrossLength
        {
            get
            {
                if (content == null)
                {
                    return 0f;
                }
                return vertical ? content.rect.width : content.rect.height;
            }
        }

        /// <summary>
        /// Scroll offset from the start of the content.
        /// </summary>
        private float ScrollOffset
        {
            get
            {
                if (content == null)
                {
                    return 0f;
                }
                return vertical ? content.anchoredPosition.y : -content.anchoredPosition.x;
            }
        }

        private void Layout()
        {
            positions.Clear();
            offsets.Clear();
            sizes.Clear();

            V view = TemplateView;
            float spacing = view != null ? view.Spacing : 0f;
            float crossSize = 0f;
            if (template != null)
            {
                crossSize = vertical ? template.rect.width : template.rect.height;
            }
            float cross = CrossLength;

            float position = 0f;
            float lineLength = 0f;
            float offset = 0f;
            for (int i = 0; i < UA.Count; i++)
            {
                float size = view != null ? view.FKF(UA[i].Z) : 0f;
                if (isWrappingItems && crossSize > 0f && offset > 0f && offset + crossSize > cross)
                {
                    position += lineLength + spacing;
                    lineLength = 0f;
                    offset = 0f;
                }
                positions.Add(position);
                offsets.Add(offset);
                sizes.Add(size);
                lineLength = Mathf.Max(lineLength, size);
                if (isWrappingItems && crossSize > 0f)
                {
                    offset += crossSize + spacing;
                }
                else
                {
                    position += size + spacing;
                }
            }
            if (isWrappingItems)
            {
                position += lineLength;
            }

            if (content != null)
            {
                Vector2 contentSize = content.sizeDelta;
                if (vertical)
                {
                    contentSize.y = position;
                }
                else
                {
                    contentSize.x = position;
                }
                content.sizeDelta = contentSize;
            }
        }

        /// <summary>
        /// Brings views in line with what is in sight; call it every frame.
        /// </summary>
        public void KF()
        {
            float start = ScrollOffset;
            float length = ViewportLength;
            for (int i = 0; i < UA.Count; i++)
            {
                XQF<T, V> row = UA[i];
                bool visible = length <= 0f || (positions[i] + sizes[i] >= start && positions[i] <= start + length);
                if (visible && row.FA == null)
                {
                    Bind(i);
                }
                else if (!visible && row.FA != null)
                {
                    Release(row);
                }
            }
        }

        private void Bind(int index)
        {
            if (template == null)
            {
                return;
            }
            XQF<T, V> row = UA[index];
            RectTransform copy = UnityEngine.Object.Instantiate(template);
            copy.SetParent(content, false);
            copy.gameObject.SetActive(true);
            copy.anchoredPosition = vertical
                ? new Vector2(offsets[index], -positions[index])
                : new Vector2(positions[index], -offsets[index]);
            V view = copy.GetComponent<V>();
            row.FA = view;
            view.IKF(row.Z);
            if (onBind != null)
            {
                onBind(index);
            }
        }

        private static void Release(XQF<T, V> row)
        {
            V view = row.FA;
            row.FA = null;
            view.EKF();
            UnityEngine.Object.Destroy(view.gameObject);
        }

        /// <summary>
        /// Scrolls so that the row at the index starts the visible area; an index out of range
        /// leaves the list where it is.
        /// </summary>
        public void DA(int index)
        {
            if (index < 0 || index >= UA.Count || content == null)
            {
                return;
            }
            Vector2 position = content.anchoredPosition;
            if (vertical)
            {
                position.y = positions[index];
            }
            else
            {
                position.x = -positions[index];
            }
            content.anchoredPosition = position;
            KF();
        }

        /// <summary>
        /// Sets the normalized scroll position along the list (1 is the start of a vertical list).
        /// </summary>
        public void ZA(float position)
        {
            if (scroll == null)
            {
                return;
            }
            if (vertical)
            {
                scroll.verticalNormalizedPosition = position;
            }
            else
            {
                scroll.horizontalNormalizedPosition = position;
            }
            KF();
        }

        private int CentreIndex()
        {
            if (UA.Count == 0)
            {
                return -1;
            }
            float centre = ScrollOffset + ViewportLength / 2f;
            int best = 0;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < UA.Count; i++)
            {
                float distance = Mathf.Abs(positions[i] + sizes[i] / 2f - centre);
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = i;
                }
            }
            return best;
        }
    }
}
