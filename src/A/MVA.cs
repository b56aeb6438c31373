using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Training camp view: the recipe list and the collect button under it.
    /// </summary>
    public sealed class MVA : MonoBehaviour
    {
        [UsedImplicitly, SerializeField] private TrainingItemList _list;
        [UsedImplicitly, SerializeField] private XHA _collectButton;
        [UsedImplicitly, SerializeField] private AYA _collectText;

        public void UA(NVA model, TrainingCampConfiguration configuration)
        {
            _list.Populate(model, configuration);
            WA();
        }

        public void XA()
        {
            _list.RefreshAll();
        }

        /// <summary>
        /// Shows the collect button with the label; a click calls onCollect.
        /// </summary>
        public void SA(EQF label, Action onCollect)
        {
            _collectText.VF(label);
            _collectButton.LF = onCollect;
            _collectButton.gameObject.SetActive(true);
        }

        public void WA()
        {
            _collectButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// The row of the recipe, or null while its view is not built.
        /// </summary>
        public RectTransform LA(string recipeId)
        {
            return _list.FocusItem(recipeId);
        }
    }
}
