// Stand-in of Unity's UI mesh effects (UnityEngine.UI): Shadow and Outline really add their offset,
// tinted copies of the graphic's vertices when its mesh is built.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial interface IMeshModifier
    {
        void ModifyMesh(VertexHelper verts);
    }

    public abstract partial class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        protected Graphic graphic
        {
            get { return GetComponent<Graphic>(); }
        }

        public abstract void ModifyMesh(VertexHelper vh);

        protected void Refresh()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            Refresh();
        }

        protected override void OnDisable()
        {
            Refresh();
            base.OnDisable();
        }
    }

    public partial class Shadow : BaseMeshEffect
    {
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; Refresh(); }
        }

        /// <summary>
        /// Unity clamps each axis of the distance to ±600, but any distance is stored here. All
        /// three setters also refresh even when the value is unchanged, where Unity returns early.
        /// </summary>
        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = value; Refresh(); }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; Refresh(); }
        }

        // Copies verts[start..end) to the end of the list, moved by (x, y) and tinted.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex v = verts[i];
                verts.Add(v);
                Vector3 p = v.position;
                p.x += x;
                p.y += y;
                v.position = p;
                Color32 c = color;
                if (useGraphicAlpha)
                {
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                }
                v.color = c;
                verts[i] = v;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            ApplyShadow(stream, effectColor, 0, stream.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(stream);
        }
    }

    public partial class Outline : Shadow
    {
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> stream = new List<UIVertex>();
            vh.GetUIVertexStream(stream);
            int count = stream.Count;
            ApplyShadow(stream, effectColor, 0, count, effectDistance.x, effectDistance.y);
            ApplyShadow(stream, effectColor, count, count * 2, effectDistance.x, -effectDistance.y);
            ApplyShadow(stream, effectColor, count * 2, count * 3, -effectDistance.x, effectDistance.y);
            ApplyShadow(stream, effectColor, count * 3, count * 4, -effectDistance.x, -effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(stream);
        }
    }
}
