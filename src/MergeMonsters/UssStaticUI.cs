/*
 * Wires inspector references so that an image goes to the renderer, alpha goes to the canvas
 * group, and a state flag selects the background's alpha.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace MergeMonsters
{
    public sealed class UssStaticUI : MonoBehaviour {
        [SerializeField]
        [UsedImplicitly]
        private UssImageRenderer xssRenderer;
        [SerializeField]
        [UsedImplicitly]
        private CanvasGroup canvasGroup;

        [SerializeField] [UsedImplicitly] private Image background;

        public void SetImage(UssImage image) {
            xssRenderer.SetImage(image);
        }


        public void SetAlpha(float alpha) {
            canvasGroup.alpha = alpha;
        }

        public void SetState(bool state) {
            // A true state selects 0.33 and a false state selects 0.66.
            float normalAlpha = state ? 0.33f : 0.66f;
            background.SetNormalAlpha(normalAlpha);
        }
    }
}
