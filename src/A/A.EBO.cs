namespace A
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;

    public sealed class EBO : Graphic
    {
        public VUO Z;
        [Range(0f, 1f)]
        public float I;
        [SerializeField]
        private LJO CO;
        private Bounds meshBounds;
        private List<Vector3> flatVertices;
        private List<int> vertexColorIndices;
        private List<int> sortedTriangles;
        private VUO cachedModel;
        private float cachedPose;
        /// <summary>
        /// Holds 256 entries, so any red-channel byte can index it.
        /// </summary>
        private static readonly Color32[] DefaultPalette = new Color32[0x100];

        public LJO AO
        {
            get
            {
                return this.CO;
            }
            set
            {
                this.CO = value;
                // Marks the graphic dirty so the mesh is regenerated with the new palette.
                this.SetAllDirty();
            }
        }

        protected override void Awake()
        {
            // Turning off legacy generation before base.Awake makes the UI call the VertexHelper
            // overload of OnPopulateMesh below.
            base.useLegacyMeshGeneration = false;
            base.Awake();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect pixelAdjustedRect = base.GetPixelAdjustedRect();
            this.BuildMeshCache();
            Color32[] palette;
            if (this.CO == null)
            {
                palette = DefaultPalette;
            }
            else
            {
                palette = this.CO.EO();
            }
            vh.Clear();
            UIVertex simpleVert = UIVertex.simpleVert;
            // Fits the larger projected extent into the rect: a 200x100 rect with extents z 2 and
            // y 1 gives min(100, 100) * 0.5 = 50. The vertex at z 2 then lands 100 units right of
            // centre, half the width.
            float scale = Mathf.Min(pixelAdjustedRect.width / meshBounds.extents.z, pixelAdjustedRect.height / meshBounds.extents.y) * 0.5f;
            for (int i = 0; i < flatVertices.Count; i++)
            {
                simpleVert.position = flatVertices[i] * scale;
                simpleVert.color = palette[vertexColorIndices[i]];
                vh.AddVert(simpleVert);
            }
            int triangleCount = sortedTriangles.Count / 3;
            for (int j = 0; j < triangleCount; j++)
            {
                vh.AddTriangle(sortedTriangles[j * 3], sortedTriangles[(j * 3) + 1], sortedTriangles[(j * 3) + 2]);
            }
        }

        private void BuildMeshCache()
        {
            if (flatVertices == null || this.cachedModel != this.Z || this.cachedPose != this.I)
            {
                this.cachedModel = this.Z;
                this.cachedPose = this.I;
                // A copy is posed and baked so the original Z keeps its pose; both the copy and
                // the baked mesh are destroyed once their data is read.
                VUO model = UnityEngine.Object.Instantiate<VUO>(this.Z);
                model.JZ(this.I);
                Mesh mesh = new Mesh();
                model.WO.BakeMesh(mesh);
                meshBounds = mesh.bounds;
                UnityEngine.Object.DestroyImmediate(model.gameObject);
                Vector3[] vertices = mesh.vertices;
                int[] triangles = mesh.triangles;
                flatVertices = new List<Vector3>();
                for (int i = 0; i < vertices.Length; i++)
                {
                    Vector3 vector = vertices[i] - meshBounds.center;
                    // Centres each vertex on the bounds and projects it onto the z/y plane: z
                    // becomes screen x, and x is dropped here and used as depth below.
                    flatVertices.Add(new Vector3(vector.z, vector.y, 0f));
                }
                sortedTriangles = new List<int>();
                int triangleCount = triangles.Length / 3;
                float[] depths = new float[triangleCount];
                int[] order = new int[triangleCount];
                for (int j = 0; j < triangleCount; j++)
                {
                    Vector3 vector2 = vertices[triangles[j * 3]];
                    Vector3 vector3 = vertices[triangles[(j * 3) + 1]];
                    Vector3 vector4 = vertices[triangles[(j * 3) + 2]];
                    // Depth is the negated sum of the three x values. The ascending sort therefore
                    // puts triangles with the largest x first, and later triangles are drawn over
                    // them.
                    depths[j] = -(vector2.x + vector3.x + vector4.x);
                    order[j] = j;
                }
                Array.Sort<float, int>(depths, order);
                for (int k = 0; k < order.Length; k++)
                {
                    int offset = order[k] * 3;
                    // Each triangle's indices are added in reverse order, which flips its winding.
                    sortedTriangles.Add(triangles[offset + 2]);
                    sortedTriangles.Add(triangles[offset + 1]);
                    sortedTriangles.Add(triangles[offset]);
                }
                vertexColorIndices = new List<int>();
                Color32[] colors = mesh.colors32;
                for (int l = 0; l < colors.Length; l++)
                {
                    // The red byte selects the palette entry, so the drawn colours come from the
                    // palette rather than from the mesh's own colours.
                    vertexColorIndices.Add(colors[l].r);
                }
                UnityEngine.Object.DestroyImmediate(mesh);
            }
        }
    }
}
