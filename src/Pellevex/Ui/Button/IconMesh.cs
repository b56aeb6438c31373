/*
 * A UI Graphic that draws a flat version of a 3D icon mesh. On the first OnPopulateMesh, it
 * instantiates m_icon, sets its minor radius from pepper, bakes the skinned mesh and destroys the
 * instance. From the baked mesh it caches, in static fields, the centred vertices projected onto
 * the z/y plane, the triangles sorted along x, and each vertex's red channel. Every populate
 * scales the cached vertices to the rect and colours each vertex by using its red value as an
 * index into the ButtonColors array. Because the cache is static, it is built once for all
 * instances and later pepper or m_icon values do not rebuild it.
 */
using System.Collections.Generic;
using Pellevex.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Pellevex.Ui.Button
{
    public sealed class IconMesh : Graphic
    {
        /// <summary>
        /// Its 256 entries cover every byte-sized red value, and each entry is default Color32,
        /// which is transparent black.
        /// </summary>
        private static readonly Color32[] m_emptyColors = new Color32[256];
        public PixelizerView m_icon;

        [Range(0f, 1f)]
        public float pepper;

        [SerializeField]
        private IconColors m_buttonColors;

        public IconColors ButtonColors
        {
            get { return m_buttonColors; }

            set
            {
                m_buttonColors = value;
                // SetAllDirty makes the graphic repopulate its mesh with the new colours.
                SetAllDirty();
            }
        }

        protected override void Awake()
        {
            // Turning off legacy generation routes mesh building through the VertexHelper overload
            // of OnPopulateMesh below.
            useLegacyMeshGeneration = false;
            base.Awake();
        }

        // static data
        private static Bounds m_meshBounds;

        // mesh vertices in cm
        private static List<Vector3> m_localCmVerts;

        // mesh triangles index
        private static List<int> m_meshIndexes;

        // r component for each vertex
        private static List<int> m_rComponents;

        // overriding the mesh creation
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var rect = GetPixelAdjustedRect();

            // initializing static mesh data if it's emtpy
            InitializeMeshData();

            // Each vertex's red value, from 0 to 255, indexes this array.
            var colors = m_buttonColors == null ? m_emptyColors : m_buttonColors.GetColorArray();

            vh.Clear();

            UIVertex vertex = UIVertex.simpleVert;
            // Extents are half-sizes. For a 100×60 rect with extents z = 2 and y = 1.5, the factor
            // is min(50, 40) × 0.5 = 20, so the mesh spans 80×60 around the rect's origin.
            var scalingFactor = Mathf.Min(rect.width / m_meshBounds.extents.z, rect.height / m_meshBounds.extents.y) * 0.5f;

            for (var i = 0; i < m_localCmVerts.Count; ++i)
            {
                vertex.position = m_localCmVerts[i] * scalingFactor;
                vertex.color = colors[m_rComponents[i]];
                vh.AddVert(vertex);
            }

            // Triangles are added in the cached sorted order, so later ones are drawn over earlier
            // ones.
            for (var i = 0; i < m_meshIndexes.Count / 3; ++i)
            {
                vh.AddTriangle(m_meshIndexes[3 * i], m_meshIndexes[3 * i + 1], m_meshIndexes[3 * i + 2]);
            }
        }

        // initializing mesh data
        private void InitializeMeshData()
        {
            // Only m_localCmVerts is tested because all four static fields are filled together in
            // this method.
            if (m_localCmVerts != null)
            {
                return;
            }

            // creating a temporary instance of the mesh
            var tempInstance = Instantiate(m_icon);
            tempInstance.SetMinorRadius(pepper);

            var tempMesh = new Mesh();
            tempInstance.SkinnedMeshRenderer.BakeMesh(tempMesh);

            // calculating the bounds of the mesh
            m_meshBounds = tempMesh.bounds;
            // Destroy the temp instance immediately
            DestroyImmediate(tempInstance.gameObject);

            // vertice values in local cm
            var vertices = tempMesh.vertices;

            // triangle indices of the mesh
            var indices = tempMesh.triangles;

            // storing local vertices in cm
            m_localCmVerts = new List<Vector3>();
            for (var i = 0; i < vertices.Length; ++i)
            {
                // Vertices are centred on the bounds; the mesh's z becomes the UI x, y is kept,
                // and x (depth) is dropped.
                var v = vertices[i] - m_meshBounds.center;
                m_localCmVerts.Add(new Vector3(v.z, v.y, 0f));
            }

            // getting the sorted indexes of the mesh
            m_meshIndexes = new List<int>();

            var numTri = indices.Length / 3;

            float[] d = new float[numTri];
            int[] ind = new int[numTri];
            for (var i = 0; i < numTri; ++i)
            {
                var v1 = vertices[indices[i * 3 + 0]];
                var v2 = vertices[indices[i * 3 + 1]];
                var v3 = vertices[indices[i * 3 + 2]];
                // Ascending sort on the negated x-sum puts the triangles with the largest x first.
                // For example, sums of 3 and −1 give keys −3 and 1, so the triangle with sum 3 is
                // drawn first.
                d[i] = -(v1.x + v2.x + v3.x);

                ind[i] = i;
            }

            System.Array.Sort(d, ind);

            for (var i = 0; i < ind.Length; ++i)
            {
                var index = ind[i] * 3;
                // Each triangle's indices are written in reverse order, which flips its winding.
                m_meshIndexes.Add(indices[index + 2]);
                m_meshIndexes.Add(indices[index + 1]);
                m_meshIndexes.Add(indices[index]);
            }

            // storing the color channel of every vertex
            m_rComponents = new List<int>();
            // The baked mesh must carry one vertex colour per vertex, because OnPopulateMesh reads
            // m_rComponents[i] for every cached vertex.
            var meshColors = tempMesh.colors32;
            for (var i = 0; i < meshColors.Length; ++i)
            {
                m_rComponents.Add(meshColors[i].r);
            }
        }
    }
}
