using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    /// <summary>
    /// A short message that rises and fades out over the screen.
    /// </summary>
    public sealed class OSA : MonoBehaviour
    {
        [UsedImplicitly]
        [SerializeField]
        private AYA label;

        [UsedImplicitly]
        [SerializeField]
        private GameObject background;

        [UsedImplicitly]
        [SerializeField]
        private CanvasGroup group;

        public void AA(EQF text)
        {
            label.VF(text);
        }

        /// <summary>
        /// A plain message is shown without its background.
        /// </summary>
        public void IA(bool plain)
        {
            background.SetActive(!plain);
        }

        public void FA(float alpha)
        {
            group.alpha = alpha;
        }
    }
}
