/*
 * Adapts a single Image, FA, to the BYA and MYA interfaces, and MEF passes it as an effect's
 * Source and SourceTransform. Anchor and Transform both return its RectTransform, MainColor reads
 * and writes its color, and AR swaps its sprite.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class PEF : MonoBehaviour, BYA, MYA
    {
        [UsedImplicitlyAttribute]
        [SerializeField]
        private Image FA;

        public RectTransform Anchor
        {
            get
            {
                return FA.rectTransform;
            }
        }

        public Color MainColor
        {
            get
            {
                return FA.color;
            }
            set
            {
                FA.color = value;
            }
        }

        /// <summary>
        /// Always reports magenta and discards writes, so SetHeroFaceColor leaves the image
        /// unchanged.
        /// </summary>
        public Color HeroFaceColor
        {
            get
            {
                return Color.magenta;
            }
            set{}
        }

        public void SetMainColor(AnimationRoot root, Color color)
        {
            MainColor = color;
        }

        public void SetHeroFaceColor(AnimationRoot root, Color color)
        {
            HeroFaceColor = color;
        }

        /// <summary>
        /// Release hands FA to ChameleonUtil.JA with 0 rather than restoring an earlier color.
        /// </summary>
        public void ReleaseColor(AnimationRoot root)
        {
            ChameleonUtil.JA(FA, 0f);
        }

        public RectTransform Transform
        {
            get
            {
                return FA.rectTransform;
            }
        }

        public void AR(Sprite sprite)
        {
            FA.sprite = sprite;
        }
    }
}
