/*
 * Shows a sprite on one of two displays: the plain Image, or the alternate component through its
 * AR method. Only the chosen display is left active.
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
    public sealed class LIF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField]
        private Image I;
        [UsedImplicitly, SerializeField]
        private TYA Z;

        public void KA(Sprite sprite, bool useAlternate)
        {
            if (useAlternate)
            {
                Z.AR(sprite);
            }
            else
            {
                I.sprite = sprite;
            }
            // Both objects are toggled on every call, so a display left over from an earlier call
            // is hidden.
            Z.gameObject.SetActive(useAlternate);
            I.gameObject.SetActive(useAlternate == false);
        }


    }
}
