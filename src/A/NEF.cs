/*
 * Builds a horizontally scrolling list of catalogue cells and routes cell and button actions to an
 * LEF state. CA stores the state and fills the container Z with one QEF per entry. OnEnable points
 * both XHA buttons at Collect and hands ResetScroll to MXF.I.
 */
using DarkTonic.MasterAudio;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class NEF : MonoBehaviour
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private ScrollRect I;

        [UsedImplicitlyAttribute]
        [SerializeField]
        private RectTransform Z;

        [SerializeField]
        [UsedImplicitly]
        private QEF KA;

        [UsedImplicitly]
        [SerializeField]
        private XHA FA;

        [UsedImplicitly]
        [SerializeField]
        private XHA AA;

        private LEF summonState;
        private readonly List<QEF> cells = new List<QEF>();

        [NotNull]
        public XHA EA
        {
            get
            {
                return AA;
            }
        }

        /// <summary>
        /// Rebuilds the list: ChameleonUtil.GA runs on the container Z before new cells are added, then one
        /// cell is instantiated per item in order. An empty list leaves no cells. The state is
        /// stored first because CreateCell reads it.
        /// </summary>
        public void CA([NotNull] List<CatalogueEntity> items, [NotNull] OWA window, [NotNull] LEF state)
        {
            summonState = state;
            ChameleonUtil.GA(Z);
            cells.Clear();
            foreach (var item in items)
            {
                var cell = CreateCell(item, window);
                cells.Add(cell);
            }
        }

        [NotNull]
        private QEF CreateCell([NotNull] CatalogueEntity item, OWA window)
        {
            // Each cell is a copy of the KA template, placed under Z with its scale reset to one
            // because SetParent keeps world scale by default, and named after the entry id.
            var cell = Object.Instantiate(KA);
            cell.transform.SetParent(Z);
            cell.transform.localScale = Vector3.one;
            cell.name = item.Id;
            // The cell's flag comes from BQI. Its change callback calls MQI with the id for heroes
            // and KDI for any other type.
            if (item.Type == GameLogic.Shop.EntityType.Hero)
            {
                cell.LA(item, summonState.BQI(item), window, () => summonState.MQI(item.Id));
            }
            else
            {
                cell.LA(item, summonState.BQI(item), window, () => summonState.KDI(item.Id));
            }

            return cell;
        }
        
        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            System.Action clicked = Collect;
            AA.LF = clicked;
            FA.LF = clicked;
            MXF.I(this, new System.Action(ResetScroll));
        }

        /// <summary>
        /// Hides the TA object on every cell through QEF's XA setter.
        /// </summary>
        public void HA()
        {
            foreach (var cell in cells)
            {
                cell.XA = false;
            }
        }

        /// <summary>
        /// Shared by both XHA buttons: plays the collect sound, then calls ZNF on the stored state.
        /// </summary>
        private void Collect()
        {
            MasterAudio.PlaySoundAndForget("collect_valuable");
            summonState.ZNF();
        }

        private void ResetScroll()
        {
            // A value of 0 puts the scroll at its left end.
            I.horizontalNormalizedPosition = 0;
        }
    }
}
