/*
 * Provides two UI components. ItemSlot shows an item icon and count, hides the count when the
 * amount drops below 1, tints its frame for selection and forwards clicks together with the stored
 * item id. SpriteGraphic draws a sprite as a single quad built in OnPopulateMesh and keeps
 * removing itself from the canvas graphic registry.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
#pragma warning disable 649

namespace A
{
    public sealed class ItemSlot : MonoBehaviour, IPointerClickHandler, BYA
    {
        [UsedImplicitly, SerializeField] private Image icon;
        [SerializeField, UsedImplicitly] private AYA amountText;
        [UsedImplicitly, SerializeField] private Image frame;
        [UsedImplicitly, SerializeField] private Sprite emptySprite;

        [SerializeField, UsedImplicitly]
        private Image amountBackground;

        private RectTransform anchor;
        private string itemId;
        private Action<string> onClick;
        private Color mainColor;
        private Color heroFaceColor;

        /// <summary>
        /// Opaque yellow (255, 255, 0), used for the frame when selected; normalColor, white, is
        /// used otherwise.
        /// </summary>
        private readonly Color selectedColor = new Color32(255, 255, 0, 255);
        private readonly Color normalColor = Color.white;

        public RectTransform Anchor => anchor;

        public void Set(string id, Sprite sprite, int amount, Action<string> clickAction)
        {
            // Any amount below 1 clears the slot instead, leaving the id, callback and anchor as
            // they were after the last successful Set.
            if (amount < 1)
            {
                Clear();

                return;
            }

            itemId = id;
            icon.sprite = sprite;
            SetAmount(amount);
            onClick = clickAction;

            amountText.gameObject.SetActive(true);
            amountBackground.gameObject.SetActive(true);

            // Anchor stays null until the first Set with a positive amount, since only this path
            // assigns it.
            anchor = GetComponent<RectTransform>();
        }

        public void Clear()
        {
            icon.sprite = emptySprite;
            onClick = null;

            amountText.gameObject.SetActive(false);
            amountBackground.gameObject.SetActive(false);
        }

        public void SetAmount(int amount)
        {
            // Below 1 the whole slot is cleared, not just the count; otherwise the count is passed
            // with the key common.amount.
            if (amount < 1)
            {
                Clear();

                return;
            }

            amountText.VF("common.amount", amount.ToString("D"));
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            GVN.I(onClick, itemId);
        }

        public void SetSelected(bool selected)
        {
            frame.color = selected
                ? selectedColor
                : normalColor;
        }

        public Color MainColor
        {
            get => mainColor;
            set => mainColor = value;
        }

        public Color HeroFaceColor
        {
            get => heroFaceColor;
            set => heroFaceColor = value;
        }

        public void SetMainColor(AnimationRoot root, Color color) { }

        public void SetHeroFaceColor(AnimationRoot root, Color color) { }

        public void ReleaseColor(AnimationRoot root) { }
    }

    public sealed class SpriteGraphic : UnityEngine.UI.Graphic
    {
        [UsedImplicitly, SerializeField] private Sprite sprite;

        public Sprite Sprite
        {
            get => sprite;
            set
            {
                sprite = value;
                // SetAllDirty makes the graphic rebuild its layout, vertices and material, so the
                // new sprite's texture and UVs are picked up on the next canvas update.
                SetAllDirty();
            }
        }

        public override Texture mainTexture
        {
            // With no sprite, the graphic falls back to the base texture, matching the base mesh
            // used in OnPopulateMesh.
            get => sprite == null
                ? base.mainTexture
                : sprite.texture;
        }

        protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
        {
            if (sprite == null)
            {
                base.OnPopulateMesh(vh);

                return;
            }

            // The quad fills the pixel-adjusted rect, with corners added as bottom-left, top-left,
            // top-right and bottom-right, taking uv entries 2, 0, 1 and 3; triangles 0-1-2 and
            // 2-3-0 cover it.
            var pixelAdjustedRect = base.GetPixelAdjustedRect();
            var uv = NLF.AA(sprite).AA;
            vh.Clear();

            vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMin), color, uv[2]);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMin, pixelAdjustedRect.yMax), color, uv[0]);
            vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMax), color, uv[1]);

            vh.AddVert(new Vector3(pixelAdjustedRect.xMax, pixelAdjustedRect.yMin), color, uv[3]);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            // Turning off legacy generation makes Graphic build its mesh through the
            // OnPopulateMesh(VertexHelper) override above.
            useLegacyMeshGeneration = false;
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            // The base enable and hierarchy callbacks register the graphic with GraphicRegistry,
            // which GraphicRaycaster reads, so each one is followed by unregistering; the graphic
            // still renders but is not returned by raycasts.
            UnityEngine.UI.GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            // Undoes the registration that the base call repeats after a parent change.
            UnityEngine.UI.GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
        }

        protected override void OnCanvasHierarchyChanged()
        {
            base.OnCanvasHierarchyChanged();
            // Undoes the registration that the base call repeats when the canvas hierarchy
            // changes.
            UnityEngine.UI.GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
        }
    }
}
