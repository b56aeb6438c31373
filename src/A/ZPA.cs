/*
 * Shows a strip of action cells, built from PPA models, at a world position and sizes its
 * background to the number of cells. EA destroys the previous cells and builds new ones. RA
 * destroys them and hides the strip. HA hands out a cell by index. The layout callbacks recompute
 * the background width whenever Unity lays the strip out.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A {
    public sealed class ZPA : MonoBehaviour, ILayoutController {
        private static int sharedIndex;
        [FormerlySerializedAs("Z"), SerializeField, UsedImplicitlyAttribute] private NPA cellPrefab;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitlyAttribute] private RectTransform content;
        [FormerlySerializedAs("AA"), SerializeField, UsedImplicitlyAttribute] private RectTransform background;
        [FormerlySerializedAs("FA"), SerializeField, UsedImplicitlyAttribute] private AYA title;
        [FormerlySerializedAs("IA"), SerializeField, UsedImplicitlyAttribute] private AYA subtitle;

        private List<NPA> cells = new List<NPA>();

        private void AddCell(PPA model) {
            var cell = Instantiate(cellPrefab);
            ((Component) cell).transform.SetParent(content);
            cell.transform.localScale = Vector3.one;
            // No extra callback is passed, so a click runs only the model's own action.
            cell.JA(model, null);

            cells.Add(cell);
        }

        /// <summary>
        /// Shows the strip at the world position with one cell per action, replacing the cells of
        /// the last use. Title and description are shown only with showTitles.
        /// </summary>
        public void EA(Vector3 worldPosition, string titleText, string description, bool showTitles, PPA[] actions) {
            foreach (var cell in cells) Destroy(cell.gameObject);
            cells.Clear();

            transform.position = worldPosition;
            title.gameObject.SetActive(showTitles);
            subtitle.gameObject.SetActive(showTitles);
            title.KI(titleText);
            subtitle.KI(description);
            foreach (var action in actions) AddCell(action);

            gameObject.SetActive(true);
        }

        public void RA() {
            foreach (var cell in cells) Destroy(cell.gameObject);
            cells.Clear();

            gameObject.SetActive(false);
        }

        [CanBeNull]
        public NPA HA(int index) {
            // Returns null when index is at or past the end; with 2 cells, index 2 gives null.
            if (cells.Count - 1 < index) return null;
            return cells[index];
        }

        public void SetLayoutHorizontal() {
            UpdateBackgroundSize();
        }

        public void SetLayoutVertical() {
            UpdateBackgroundSize();
        }

        private void UpdateBackgroundSize() {
            // Each cell adds 266 to the width, so 3 cells give 798.
            var width = cells.Count * 266;
            background.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, width);
            Image image = background.GetComponent<Image>();
            ChameleonUtil.JA(image, 1f);
        }
    }
}
