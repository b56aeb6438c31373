// Stand-in of Unity's UI package (UnityEngine.UI): Image, RawImage, Text and Mask, keeping what the
// game sets (sprite, texture, text, alignment...) and building plain quads for their meshes.
using System;
using System.Collections.Generic;
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public partial class Image : MaskableGraphic, ILayoutElement, ICanvasRaycastFilter
    {
        private Sprite m_Sprite;
        private Sprite m_OverrideSprite;
        private bool m_PreserveAspect;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set
            {
                if (ReferenceEquals(m_Sprite, value))
                {
                    return;
                }
                m_Sprite = value;
                SetAllDirty();
            }
        }

        public Sprite overrideSprite
        {
            get { return m_OverrideSprite != null ? m_OverrideSprite : sprite; }
            set
            {
                if (ReferenceEquals(m_OverrideSprite, value))
                {
                    return;
                }
                m_OverrideSprite = value;
                SetAllDirty();
            }
        }

        public bool preserveAspect
        {
            get { return m_PreserveAspect; }
            set
            {
                if (m_PreserveAspect == value)
                {
                    return;
                }
                m_PreserveAspect = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get
            {
                Sprite active = overrideSprite;
                if (active != null)
                {
                    return active.texture;
                }
                if (material != null && material.mainTexture != null)
                {
                    return material.mainTexture;
                }
                return s_WhiteTexture;
            }
        }

        // Sprite pixels per canvas unit: the sprite's own density over the canvas reference.
        public float pixelsPerUnit
        {
            get
            {
                float spritePixelsPerUnit = overrideSprite != null ? overrideSprite.pixelsPerUnit : 100f;
                float referencePixelsPerUnit = canvas != null ? canvas.referencePixelsPerUnit : 100f;
                return spritePixelsPerUnit / referencePixelsPerUnit;
            }
        }

        public override void SetNativeSize()
        {
            Sprite active = overrideSprite;
            if (active == null)
            {
                return;
            }
            float w = active.rect.width / pixelsPerUnit;
            float h = active.rect.height / pixelsPerUnit;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(w, h);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Sprite active = overrideSprite;
            if (active == null)
            {
                // Only one simple quad is built, and the sprite's transparent padding is not
                // trimmed from the rect. Unity's Image builds sliced, tiled and filled meshes
                // according to its image type, and it trims that padding for a simple sprite.
                base.OnPopulateMesh(vh);
                return;
            }
            Rect r = GetDrawingRect(active);
            Vector4 uv = DataUtility.GetOuterUV(active);
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.x, uv.y));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.x, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.z, uv.w));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.z, uv.y));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        // The rect, narrowed to the sprite's aspect around the pivot when preserveAspect is set.
        private Rect GetDrawingRect(Sprite active)
        {
            Rect r = GetPixelAdjustedRect();
            if (!preserveAspect || active.rect.height <= 0f || r.height <= 0f)
            {
                return r;
            }
            float spriteRatio = active.rect.width / active.rect.height;
            float rectRatio = r.width / r.height;
            Vector2 pivot = rectTransform.pivot;
            if (spriteRatio > rectRatio)
            {
                float oldHeight = r.height;
                float newHeight = r.width / spriteRatio;
                return new Rect(r.x, r.y + (oldHeight - newHeight) * pivot.y, r.width, newHeight);
            }
            float oldWidth = r.width;
            float newWidth = r.height * spriteRatio;
            return new Rect(r.x + (oldWidth - newWidth) * pivot.x, r.y, newWidth, r.height);
        }

        public virtual void CalculateLayoutInputHorizontal()
        {
        }

        public virtual void CalculateLayoutInputVertical()
        {
        }

        public virtual float minWidth { get { return 0f; } }
        public virtual float preferredWidth { get { return overrideSprite == null ? 0f : overrideSprite.rect.width / pixelsPerUnit; } }
        public virtual float flexibleWidth { get { return -1f; } }
        public virtual float minHeight { get { return 0f; } }
        public virtual float preferredHeight { get { return overrideSprite == null ? 0f : overrideSprite.rect.height / pixelsPerUnit; } }
        public virtual float flexibleHeight { get { return -1f; } }
        public virtual int layoutPriority { get { return 0; } }

        // No pixel reading is done for hit tests: any point of the rect counts.
        public virtual bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera)
        {
            // Unity's Image instead reads the sprite's alpha at the point whenever
            // alphaHitTestMinimumThreshold is above zero.
            return true;
        }
    }

    public partial class RawImage : MaskableGraphic
    {
        private Texture m_Texture;
        private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture
        {
            get { return m_Texture; }
            set
            {
                if (ReferenceEquals(m_Texture, value))
                {
                    return;
                }
                m_Texture = value;
                SetVerticesDirty();
                SetMaterialDirty();
            }
        }

        public Rect uvRect
        {
            get { return m_UVRect; }
            set
            {
                m_UVRect = value;
                SetVerticesDirty();
            }
        }

        public override Texture mainTexture
        {
            get
            {
                if (m_Texture != null)
                {
                    return m_Texture;
                }
                if (material != null && material.mainTexture != null)
                {
                    return material.mainTexture;
                }
                return s_WhiteTexture;
            }
        }

        public override void SetNativeSize()
        {
            Texture tex = mainTexture;
            if (tex == null)
            {
                return;
            }
            rectTransform.anchorMax = rectTransform.anchorMin;
            // The size is not rounded here. Unity's RawImage rounds each side to whole pixels.
            rectTransform.sizeDelta = new Vector2(tex.width * uvRect.width, tex.height * uvRect.height);
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Rect uv = uvRect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(uv.xMin, uv.yMin));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(uv.xMin, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(uv.xMax, uv.yMax));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(uv.xMax, uv.yMin));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    // Text with no font behind it: the settings are kept; no glyphs are laid out.
    public partial class Text : MaskableGraphic
    {
        private string m_Text = string.Empty;
        private TextAnchor m_Alignment = TextAnchor.UpperLeft;
        private int m_FontSize = 14;

        public virtual string text
        {
            get { return m_Text; }
            set
            {
                string newText = value ?? string.Empty;
                if (m_Text == newText)
                {
                    return;
                }
                m_Text = newText;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public TextAnchor alignment
        {
            get { return m_Alignment; }
            set
            {
                if (m_Alignment == value)
                {
                    return;
                }
                m_Alignment = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public int fontSize
        {
            get { return m_FontSize; }
            set
            {
                if (m_FontSize == value)
                {
                    return;
                }
                m_FontSize = value;
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        public bool supportRichText { get; set; } = true;
        public float lineSpacing { get; set; } = 1f;
        public HorizontalWrapMode horizontalOverflow { get; set; } = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow { get; set; } = VerticalWrapMode.Truncate;

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }

    public partial class Mask : EventSystems.UIBehaviour, ICanvasRaycastFilter
    {
        private bool m_ShowMaskGraphic = true;

        public bool showMaskGraphic
        {
            get { return m_ShowMaskGraphic; }
            set
            {
                // The material is marked dirty on every set. Unity's Mask returns early when the
                // value is unchanged.
                m_ShowMaskGraphic = value;
                if (graphic != null)
                {
                    graphic.SetMaterialDirty();
                }
            }
        }

        public Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public RectTransform rectTransform
        {
            get { return GetComponent<RectTransform>(); }
        }

        public virtual bool MaskEnabled()
        {
            return IsActive() && graphic != null;
        }

        public virtual bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            // This stub blocks every point while the mask is disabled and passes every point while
            // it is enabled. Unity returns true while the mask is inactive or disabled, and when
            // it is enabled it tests whether the point lies inside its rect.
            return isActiveAndEnabled;
        }
    }
}
