/*
 * Shows the element for a special slot. SetElement stores the element and redraws the slot from
 * _specialCard.VA. Render tints the attached AnimationRoot with a gradient named "Element" plus
 * the element name, and fills the background, hidden icon and flip frames from that element's
 * client data.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class SpecialSlotCardHolder : TileCardHolder
    {
        [SXF]
        private OWA _specialCard;
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private UnityEngine.UI.Image _elementBg;
        [UnityEngine.SerializeField]
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private UnityEngine.UI.Image _whiteHidden;
        [UnityEngine.SerializeField]
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        private SpriteFlipAnimation _flipAnimation;
        [JetBrains.Annotations.UsedImplicitlyAttribute]
        [UnityEngine.SerializeField]
        private GameLogic.Battle.ElementType _element;

        public void SetElement(GameLogic.Battle.ElementType type)
        {
            Awake();
            _element = type;
            Render(_specialCard.VA);
        }

        private void Render(VSA for_clientData)
        {
            GetComponent<AnimationRoot>().Init(true, new AnimationRoot.Properties
            {
                TintGradient = "Element" + _element
            }, 0.5f);

            BSA elementData = for_clientData.ElementsData[_element];
            Sprite[] flipSprites = elementData.FlipAnimationSprites;
            // When there are no flip sprites, the images and the animation keep their previous
            // sprites.
            if (flipSprites != null)
            {
                // The last flip frame is used as the still background.
                _elementBg.sprite = flipSprites[flipSprites.Length - 1];
                _whiteHidden.sprite = elementData.IconSprite;
                _flipAnimation.SetFrames(flipSprites);
            }
        }
    }
}
