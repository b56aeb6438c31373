// Stand-in of Unity's UI package (UnityEngine.UI): Graphic and its registry, MaskableGraphic and
// VertexHelper. A graphic keeps colour, material and dirty state; its mesh is built into a real
// vertex list when the canvases are updated (Canvas.ForceUpdateCanvases). Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public partial class VertexHelper : IDisposable
    {
        private readonly List<Vector3> positions = new List<Vector3>();
        private readonly List<Color32> colors = new List<Color32>();
        private readonly List<Vector2> uv0s = new List<Vector2>();
        private readonly List<Vector2> uv1s = new List<Vector2>();
        private readonly List<Vector3> normals = new List<Vector3>();
        private readonly List<Vector4> tangents = new List<Vector4>();
        private readonly List<int> indices = new List<int>();

        public VertexHelper()
        {
        }

        /// <summary>
        /// Unity also copies the mesh's second UV channel into uv1; here uv1 is never read from the
        /// mesh and is padded with zeros for every vertex.
        /// </summary>
        public VertexHelper(Mesh m)
        {
            positions.AddRange(m.vertices);
            colors.AddRange(m.colors32);
            uv0s.AddRange(m.uv);
            normals.AddRange(m.normals);
            tangents.AddRange(m.tangents);
            indices.AddRange(m.triangles);
            while (colors.Count < positions.Count) colors.Add(new Color32(255, 255, 255, 255));
            while (uv0s.Count < positions.Count) uv0s.Add(Vector2.zero);
            while (uv1s.Count < positions.Count) uv1s.Add(Vector2.zero);
            while (normals.Count < positions.Count) normals.Add(Vector3.back);
            while (tangents.Count < positions.Count) tangents.Add(new Vector4(1f, 0f, 0f, -1f));
        }

        public int currentVertCount
        {
            get { return positions.Count; }
        }

        public int currentIndexCount
        {
            get { return indices.Count; }
        }

        public void Clear()
        {
            positions.Clear();
            colors.Clear();
            uv0s.Clear();
            uv1s.Clear();
            normals.Clear();
            tangents.Clear();
            indices.Clear();
        }

        public void Dispose()
        {
            Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex.position = positions[i];
            vertex.color = colors[i];
            vertex.uv0 = uv0s[i];
            vertex.uv1 = uv1s[i];
            vertex.normal = normals[i];
            vertex.tangent = tangents[i];
        }

        public void SetUIVertex(UIVertex vertex, int i)
        {
            positions[i] = vertex.position;
            colors[i] = vertex.color;
            uv0s[i] = vertex.uv0;
            uv1s[i] = vertex.uv1;
            normals[i] = vertex.normal;
            tangents[i] = vertex.tangent;
        }

        public void FillMesh(Mesh mesh)
        {
            mesh.Clear();
            if (positions.Count >= 65000)
            {
                throw new ArgumentException("Mesh can not have more than 65000 vertices");
            }
            mesh.SetVertices(positions);
            mesh.SetColors(colors);
            mesh.SetUVs(0, uv0s);
            mesh.SetUVs(1, uv1s);
            mesh.SetNormals(normals);
            mesh.SetTangents(tangents);
            mesh.SetTriangles(indices, 0);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0, Vector2 uv1, Vector3 normal, Vector4 tangent)
        {
            positions.Add(position);
            colors.Add(color);
            uv0s.Add(uv0);
            uv1s.Add(uv1);
            normals.Add(normal);
            tangents.Add(tangent);
        }

        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            AddVert(position, color, uv0, Vector2.zero, Vector3.back, new Vector4(1f, 0f, 0f, -1f));
        }

        public void AddVert(UIVertex v)
        {
            AddVert(v.position, v.color, v.uv0, v.uv1, v.normal, v.tangent);
        }

        public void AddTriangle(int idx0, int idx1, int idx2)
        {
            indices.Add(idx0);
            indices.Add(idx1);
            indices.Add(idx2);
        }

        public void AddUIVertexQuad(UIVertex[] verts)
        {
            int start = currentVertCount;
            for (int i = 0; i < 4; i++)
            {
                AddVert(verts[i]);
            }
            AddTriangle(start, start + 1, start + 2);
            AddTriangle(start + 2, start + 3, start);
        }

        public void AddUIVertexStream(List<UIVertex> verts, List<int> indices)
        {
            int start = currentVertCount;
            foreach (UIVertex v in verts)
            {
                AddVert(v);
            }
            if (indices != null)
            {
                foreach (int index in indices)
                {
                    this.indices.Add(index + start);
                }
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            int start = currentVertCount;
            foreach (UIVertex v in verts)
            {
                AddVert(v);
            }
            for (int i = 0; i < verts.Count; i++)
            {
                indices.Add(start + i);
            }
        }

        // The triangles written out as three vertices each.
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int index in indices)
            {
                UIVertex v = new UIVertex();
                PopulateUIVertex(ref v, index);
                stream.Add(v);
            }
        }
    }

    public static partial class GraphicRegistry
    {
        private static readonly Dictionary<Canvas, List<Graphic>> graphics = new Dictionary<Canvas, List<Graphic>>();

        public static void RegisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
            if (ReferenceEquals(c, null) || ReferenceEquals(graphic, null))
            {
                return;
            }
            List<Graphic> list;
            if (!graphics.TryGetValue(c, out list))
            {
                list = new List<Graphic>();
                graphics[c] = list;
            }
            if (!list.Contains(graphic))
            {
                list.Add(graphic);
            }
        }

        public static void UnregisterGraphicForCanvas(Canvas c, Graphic graphic)
        {
            if (ReferenceEquals(c, null))
            {
                return;
            }
            List<Graphic> list;
            if (graphics.TryGetValue(c, out list))
            {
                list.Remove(graphic);
                if (list.Count == 0)
                {
                    graphics.Remove(c);
                }
            }
        }

        public static IList<Graphic> GetGraphicsForCanvas(Canvas canvas)
        {
            List<Graphic> list;
            if (!ReferenceEquals(canvas, null) && graphics.TryGetValue(canvas, out list))
            {
                return list.AsReadOnly();
            }
            return new List<Graphic>().AsReadOnly();
        }
    }

    public enum CanvasUpdate
    {
        Prelayout = 0,
        Layout = 1,
        PostLayout = 2,
        PreRender = 3,
        LatePreRender = 4,
        MaxUpdateValue = 5
    }

    [RequireComponent(typeof(RectTransform), typeof(CanvasRenderer))]
    public abstract partial class Graphic : UIBehaviour
    {
        private static readonly List<Graphic> dirtyGraphics = new List<Graphic>();
        private static Material s_DefaultUI;
        protected static Texture2D s_WhiteTexture = Texture2D.whiteTexture;
        private static readonly VertexHelper s_VertexHelper = new VertexHelper();

        private Color m_Color = Color.white;
        protected Material m_Material;
        private RectTransform m_RectTransform;
        private CanvasRenderer m_CanvasRenderer;
        private Canvas m_Canvas;
        private bool canvasKnown;
        private bool vertsDirty;
        private bool materialDirty;
        private Mesh workerMesh;

        protected Graphic()
        {
            useLegacyMeshGeneration = true;
        }

        public static Material defaultGraphicMaterial
        {
            get
            {
                if (s_DefaultUI == null)
                {
                    s_DefaultUI = new Material(Shader.Find("UI/Default"));
                }
                return s_DefaultUI;
            }
        }

        protected bool useLegacyMeshGeneration { get; set; }

        public bool raycastTarget { get; set; } = true;

        public virtual Color color
        {
            get { return m_Color; }
            set
            {
                if (m_Color.Equals(value))
                {
                    return;
                }
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public virtual Material defaultMaterial
        {
            get { return defaultGraphicMaterial; }
        }

        public virtual Material material
        {
            get { return m_Material != null ? m_Material : defaultMaterial; }
            set
            {
                if (ReferenceEquals(m_Material, value))
                {
                    return;
                }
                m_Material = value;
                SetMaterialDirty();
            }
        }

        /// <summary>
        /// Unity passes the material through each IMaterialModifier component on the object, so
        /// masks can swap it. Here the plain material is returned unchanged.
        /// </summary>
        public virtual Material materialForRendering
        {
            get { return material; }
        }

        public virtual Texture mainTexture
        {
            get { return s_WhiteTexture; }
        }

        public RectTransform rectTransform
        {
            get
            {
                if (ReferenceEquals(m_RectTransform, null))
                {
                    m_RectTransform = GetComponent<RectTransform>();
                }
                return m_RectTransform;
            }
        }

        // The nearest Canvas on this object or above it.
        public Canvas canvas
        {
            get
            {
                if (!canvasKnown)
                {
                    m_Canvas = FindCanvas();
                    canvasKnown = true;
                }
                return m_Canvas;
            }
        }

        public CanvasRenderer canvasRenderer
        {
            get
            {
                if (m_CanvasRenderer == null)
                {
                    m_CanvasRenderer = GetComponent<CanvasRenderer>();
                    if (m_CanvasRenderer == null)
                    {
                        m_CanvasRenderer = gameObject.AddComponent<CanvasRenderer>();
                    }
                }
                return m_CanvasRenderer;
            }
        }

        private Canvas FindCanvas()
        {
            Transform t = transform;
            while (t != null)
            {
                Canvas c = t.GetComponent<Canvas>();
                if (c != null && c.enabled)
                {
                    return c;
                }
                t = t.parent;
            }
            return null;
        }

        public virtual void SetAllDirty()
        {
            SetLayoutDirty();
            SetVerticesDirty();
            SetMaterialDirty();
        }

        public virtual void SetLayoutDirty()
        {
            if (!IsActive())
            {
                return;
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        public virtual void SetVerticesDirty()
        {
            if (!IsActive())
            {
                return;
            }
            vertsDirty = true;
            MarkForRebuild();
        }

        public virtual void SetMaterialDirty()
        {
            if (!IsActive())
            {
                return;
            }
            materialDirty = true;
            MarkForRebuild();
        }

        private void MarkForRebuild()
        {
            if (!dirtyGraphics.Contains(this))
            {
                dirtyGraphics.Add(this);
            }
        }

        /// <summary>
        /// Unity rebuilds dirty graphics through CanvasUpdateRegistry on every frame; here they are
        /// rebuilt only when this runs. The list is copied and cleared first, so a graphic made
        /// dirty again during a rebuild waits for the next call rather than being rebuilt twice
        /// now.
        /// </summary>
        internal static void RebuildDirtyGraphics()
        {
            Graphic[] pending = dirtyGraphics.ToArray();
            dirtyGraphics.Clear();
            foreach (Graphic graphic in pending)
            {
                if (graphic != null && graphic.IsActive())
                {
                    graphic.Rebuild(CanvasUpdate.PreRender);
                }
            }
        }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (update != CanvasUpdate.PreRender)
            {
                return;
            }
            if (vertsDirty)
            {
                UpdateGeometry();
                vertsDirty = false;
            }
            if (materialDirty)
            {
                UpdateMaterial();
                materialDirty = false;
            }
        }

        protected virtual void UpdateGeometry()
        {
            VertexHelper vh = s_VertexHelper;
            vh.Clear();
            if (rectTransform != null && rectTransform.rect.width >= 0f && rectTransform.rect.height >= 0f)
            {
                OnPopulateMesh(vh);
            }
            foreach (Component component in GetComponents<Component>())
            {
                IMeshModifier modifier = component as IMeshModifier;
                Behaviour behaviour = component as Behaviour;
                if (modifier != null && (behaviour == null || behaviour.enabled))
                {
                    modifier.ModifyMesh(vh);
                }
            }
            if (workerMesh == null)
            {
                workerMesh = new Mesh();
            }
            vh.FillMesh(workerMesh);
            canvasRenderer.SetMesh(workerMesh);
        }

        protected virtual void UpdateMaterial()
        {
            canvasRenderer.materialCount = 1;
            canvasRenderer.SetMaterial(materialForRendering, 0);
        }

        // A quad over the rect in the graphic's colour.
        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            Rect r = GetPixelAdjustedRect();
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }

        /// <summary>
        /// Unity snaps this rect to whole pixels on a pixel-perfect canvas that is not in world
        /// space; here the raw rect is returned every time, and an empty rect when there is no
        /// RectTransform.
        /// </summary>
        public Rect GetPixelAdjustedRect()
        {
            return rectTransform != null ? rectTransform.rect : new Rect(0f, 0f, 0f, 0f);
        }

        public virtual void SetNativeSize()
        {
        }

        // Fades happen at once: the target alpha or colour is applied straight away.
        public virtual void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            canvasRenderer.SetAlpha(alpha);
        }

        public virtual void CrossFadeColor(Color targetColor, float duration, bool ignoreTimeScale, bool useAlpha)
        {
            Color current = canvasRenderer.GetColor();
            canvasRenderer.SetColor(useAlpha ? targetColor : new Color(targetColor.r, targetColor.g, targetColor.b, current.a));
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            canvasKnown = false;
            GraphicRegistry.RegisterGraphicForCanvas(canvas, this);
            SetAllDirty();
        }

        protected override void OnDisable()
        {
            GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
            dirtyGraphics.Remove(this);
            if (m_CanvasRenderer != null)
            {
                m_CanvasRenderer.Clear();
            }
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
            base.OnDisable();
        }

        protected override void OnRectTransformDimensionsChange()
        {
            if (gameObject.activeInHierarchy)
            {
                SetVerticesDirty();
                SetLayoutDirty();
            }
        }

        protected override void OnBeforeTransformParentChanged()
        {
            GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
            LayoutRebuilder.MarkLayoutForRebuild(rectTransform);
        }

        protected override void OnTransformParentChanged()
        {
            base.OnTransformParentChanged();
            CanvasChanged();
            SetAllDirty();
        }

        protected override void OnCanvasHierarchyChanged()
        {
            base.OnCanvasHierarchyChanged();
            CanvasChanged();
        }

        private void CanvasChanged()
        {
            Canvas old = m_Canvas;
            canvasKnown = false;
            if (!ReferenceEquals(old, canvas))
            {
                GraphicRegistry.UnregisterGraphicForCanvas(old, this);
            }
            if (IsActive())
            {
                GraphicRegistry.RegisterGraphicForCanvas(canvas, this);
            }
        }
    }

    public abstract partial class MaskableGraphic : Graphic
    {
        private bool m_Maskable = true;

        /// <summary>
        /// Changing this only marks the material dirty. Unlike Unity's MaskableGraphic, no stencil
        /// material or RectMask2D clipping is ever applied, so masking has no effect.
        /// </summary>
        public bool maskable
        {
            get { return m_Maskable; }
            set
            {
                if (m_Maskable == value)
                {
                    return;
                }
                m_Maskable = value;
                SetMaterialDirty();
            }
        }

    }

    public partial class GraphicRaycaster : BaseRaycaster
    {
    }
}
