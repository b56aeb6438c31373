using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Grid of cells laid out in the content by the sizes and paddings the cell data reports: NA x PA
    /// cells, ZA apart across and BA apart down, inside paddings MA (left), AF (right), VA (top) and
    /// KF (bottom). Each cell's view is made from its data's prefab and filled with the data; SA lays
    /// the cells out again in the order of EA.
    /// </summary>
    public sealed class YQF<T, V> where T : TQF where V : MonoBehaviour, WQF<T>
    {
        private readonly RectTransform content;
        private readonly RectTransform viewport;
        private readonly bool vertical;
        private readonly Action<int> onLayout;

        public List<SQF<T, V>> EA { get; private set; }

        public YQF(IEnumerable<KeyValuePair<string, T>> entries, RectTransform content, RectTransform viewport, bool vertical, Action<int> onLayout)
        {
            this.content = content;
            this.viewport = viewport;
            this.vertical = vertical;
            this.onLayout = onLayout;
            EA = new List<SQF<T, V>>();
            // Cells left in the content from an earlier grid are removed; the viewport may sit in it.
            for (int i = content.childCount - 1; i >= 0; i--)
            {
                if (content.GetChild(i) != viewport)
                {
                    UnityEngine.Object.Destroy(content.GetChild(i).gameObject);
                }
            }
            foreach (KeyValuePair<string, T> entry in entries)
            {
                EA.Add(new SQF<T, V>(entry.Key, entry.Value));
            }
            SA();
        }

        /// <summary>
        /// The cell with the key, or null.
        /// </summary>
        public SQF<T, V> HA(string key)
        {
            return EA.Find(cell => cell.I == key);
        }

        public void SA()
        {
            if (EA.Count == 0)
            {
                return;
            }
            T first = EA[0].Z;
            float across = LengthAcross(viewport, vertical);
            int cellAcross = vertical ? first.NA : first.PA;
            int spacingAcross = vertical ? first.ZA : first.BA;
            int lines = 0;
            int paddingAcross = vertical ? first.MA + first.AF : first.VA + first.KF;
            int perLine = Math.Max(1, (int)((across - paddingAcross + spacingAcross) / (cellAcross + spacingAcross)));
            for (int i = 0; i < EA.Count; i++)
            {
                SQF<T, V> cell = EA[i];
                if (cell.KA == null)
                {
                    RectTransform made = UnityEngine.Object.Instantiate(cell.Z.Prefab, content);
                    made.gameObject.SetActive(true);
                    // The cell is named after its key: a cell's callbacks report the key by its name.
                    made.name = cell.I;
                    cell.AA = made;
                    cell.KA = made.GetComponent<V>();
                    cell.KA.WA(cell.Z);
                }
                int line = i / perLine;
                int column = i % perLine;
                float x = first.MA + column * (first.NA + first.ZA);
                float y = first.VA + line * (first.PA + first.BA);
                if (!vertical)
                {
                    x = first.MA + line * (first.NA + first.ZA);
                    y = first.VA + column * (first.PA + first.BA);
                }
                cell.AA.anchorMin = new Vector2(0f, 1f);
                cell.AA.anchorMax = new Vector2(0f, 1f);
                cell.AA.pivot = new Vector2(0f, 1f);
                cell.AA.anchoredPosition = new Vector2(x, -y);
                cell.AA.SetSiblingIndex(i);
                lines = line + 1;
            }
            if (vertical)
            {
                content.sizeDelta = new Vector2(content.sizeDelta.x, first.VA + lines * (first.PA + first.BA) - first.BA + first.KF);
            }
            else
            {
                content.sizeDelta = new Vector2(first.MA + lines * (first.NA + first.ZA) - first.ZA + first.AF, content.sizeDelta.y);
            }
            if (onLayout != null)
            {
                onLayout(lines);
            }
        }

        private static float LengthAcross(RectTransform area, bool horizontal)
        {
            if (area == null)
            {
                return 0f;
            }
            return horizontal ? area.rect.width : area.rect.height;
        }
    }
}
