using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Page dots: one graphic per page, the current page's shown in the selected color.
    /// </summary>
    public sealed class I : MonoBehaviour
    {
        [SerializeField]
        [UsedImplicitly]
        private Graphic[] dots;

        [SerializeField]
        [UsedImplicitly]
        private Color selectedColor = Color.white;

        [SerializeField]
        [UsedImplicitly]
        private Color normalColor = new Color(1f, 1f, 1f, 0.4f);

        public void KA(int index)
        {
            for (int i = 0; i < this.dots.Length; i++)
            {
                this.dots[i].color = i == index ? this.selectedColor : this.normalColor;
            }
        }
    }
}
