// Stand-in of Unity's meshes and renderers: mesh data kept in plain arrays, renderers keeping
// their materials. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed partial class Mesh : Object
    {
        private Vector3[] meshVertices = new Vector3[0];
        private Vector3[] meshNormals = new Vector3[0];
        private Vector4[] meshTangents = new Vector4[0];
        private Color32[] meshColors = new Color32[0];
        private readonly List<Vector4>[] uvChannels = new List<Vector4>[8];
        private readonly List<int[]> subMeshes = new List<int[]> { new int[0] };

        public Mesh()
        {
        }

        public Bounds bounds { get; set; }

        public int vertexCount
        {
            get { return meshVertices.Length; }
        }

        public Vector3[] vertices
        {
            get { return (Vector3[])meshVertices.Clone(); }
            set { meshVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector3[] normals
        {
            get { return (Vector3[])meshNormals.Clone(); }
            set { meshNormals = value != null ? (Vector3[])value.Clone() : new Vector3[0]; }
        }

        public Vector4[] tangents
        {
            get { return (Vector4[])meshTangents.Clone(); }
            set { meshTangents = value != null ? (Vector4[])value.Clone() : new Vector4[0]; }
        }

        public Color32[] colors32
        {
            get { return (Color32[])meshColors.Clone(); }
            set { meshColors = value != null ? (Color32[])value.Clone() : new Color32[0]; }
        }

        public Color[] colors
        {
            get
            {
                Color[] result = new Color[meshColors.Length];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = meshColors[i];
                }
                return result;
            }
            set
            {
                meshColors = new Color32[value != null ? value.Length : 0];
                for (int i = 0; i < meshColors.Length; i++)
                {
                    meshColors[i] = value[i];
                }
            }
        }

        public Vector2[] uv
        {
            get
            {
                List<Vector4> channel = uvChannels[0];
                Vector2[] result = new Vector2[channel != null ? channel.Count : 0];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i] = channel[i];
                }
                return result;
            }
            set
            {
                List<Vector4> channel = new List<Vector4>();
                if (value != null)
                {
                    foreach (Vector2 v in value)
                    {
                        channel.Add(v);
                    }
                }
                uvChannels[0] = channel;
            }
        }

        public int[] triangles
        {
            get
            {
                List<int> all = new List<int>();
                foreach (int[] indices in subMeshes)
                {
                    all.AddRange(indices);
                }
                return all.ToArray();
            }
            // Assigning triangles here checks no index against the vertex count and leaves bounds
            // as they were, whereas Unity rejects indices that point past the vertices and
            // recalculates the bounds on assignment.
            set
            {
                subMeshes.Clear();
                subMeshes.Add(value != null ? (int[])value.Clone() : new int[0]);
            }
        }

        public int subMeshCount
        {
            get { return subMeshes.Count; }
            set
            {
                while (subMeshes.Count < value)
                {
                    subMeshes.Add(new int[0]);
                }
                while (subMeshes.Count > Math.Max(1, value))
                {
                    subMeshes.RemoveAt(subMeshes.Count - 1);
                }
            }
        }

        public void Clear()
        {
            Clear(true);
        }

        /// <summary>
        /// keepVertexLayout is ignored here, and every array is dropped the same way; in Unity it
        /// decides whether the vertex attribute layout is kept.
        /// </summary>
        public void Clear(bool keepVertexLayout)
        {
            meshVertices = new Vector3[0];
            meshNormals = new Vector3[0];
            meshTangents = new Vector4[0];
            meshColors = new Color32[0];
            for (int i = 0; i < uvChannels.Length; i++)
            {
                uvChannels[i] = null;
            }
            for (int i = 0; i < subMeshes.Count; i++)
            {
                subMeshes[i] = new int[0];
            }
            bounds = new Bounds();
        }

        public void SetVertices(List<Vector3> inVertices) { meshVertices = inVertices.ToArray(); }
        public void SetNormals(List<Vector3> inNormals) { meshNormals = inNormals.ToArray(); }
        public void SetTangents(List<Vector4> inTangents) { meshTangents = inTangents.ToArray(); }
        public void SetColors(List<Color32> inColors) { meshColors = inColors.ToArray(); }

        public void SetColors(List<Color> inColors)
        {
            meshColors = new Color32[inColors.Count];
            for (int i = 0; i < meshColors.Length; i++)
            {
                meshColors[i] = inColors[i];
            }
        }

        public void SetUVs(int channel, List<Vector2> uvs) { uvChannels[channel] = uvs.ConvertAll(v => (Vector4)v); }
        public void SetUVs(int channel, List<Vector3> uvs) { uvChannels[channel] = uvs.ConvertAll(v => (Vector4)v); }
        public void SetUVs(int channel, List<Vector4> uvs) { uvChannels[channel] = new List<Vector4>(uvs); }

        public void SetTriangles(int[] inTriangles, int submesh)
        {
            SetTriangles(new List<int>(inTriangles), submesh);
        }

        /// <summary>
        /// Indices are not checked against the vertex count here, unlike Unity, which refuses
        /// triangles that reference vertices the mesh does not have.
        /// </summary>
        public void SetTriangles(List<int> inTriangles, int submesh)
        {
            if (submesh < 0 || submesh >= subMeshes.Count)
            {
                throw new ArgumentException("Failed setting triangles. Submesh index is out of bounds.");
            }
            subMeshes[submesh] = inTriangles.ToArray();
            RecalculateBounds();
        }

        public int[] GetTriangles(int submesh)
        {
            return (int[])subMeshes[submesh].Clone();
        }

        public void RecalculateBounds()
        {
            if (meshVertices.Length == 0)
            {
                bounds = new Bounds();
                return;
            }
            Bounds b = new Bounds(meshVertices[0], Vector3.zero);
            for (int i = 1; i < meshVertices.Length; i++)
            {
                b.Encapsulate(meshVertices[i]);
            }
            bounds = b;
        }

        internal void CopyFrom(Mesh source)
        {
            meshVertices = source.vertices;
            meshNormals = source.normals;
            meshTangents = source.tangents;
            meshColors = source.colors32;
            for (int i = 0; i < uvChannels.Length; i++)
            {
                uvChannels[i] = source.uvChannels[i] != null ? new List<Vector4>(source.uvChannels[i]) : null;
            }
            subMeshes.Clear();
            foreach (int[] indices in source.subMeshes)
            {
                subMeshes.Add((int[])indices.Clone());
            }
            bounds = source.bounds;
        }
    }

    public sealed partial class MeshFilter : Component
    {
        private Mesh instance;

        public Mesh sharedMesh { get; set; }

        // Reading mesh gives this filter its own copy of the shared mesh, once.
        public Mesh mesh
        {
            get
            {
                if (instance == null || !ReferenceEquals(instance, sharedMesh))
                {
                    instance = new Mesh();
                    if (sharedMesh != null)
                    {
                        instance.CopyFrom(sharedMesh);
                    }
                    sharedMesh = instance;
                }
                return instance;
            }
            set
            {
                sharedMesh = value;
                instance = value;
            }
        }
    }

    public partial class Renderer : Component
    {
        private Material[] materials = new Material[0];
        private bool instanced;

        public bool enabled { get; set; } = true;
        public int sortingOrder { get; set; }

        public Material sharedMaterial
        {
            get { return materials.Length > 0 ? materials[0] : null; }
            set
            {
                if (materials.Length == 0)
                {
                    materials = new Material[1];
                }
                materials[0] = value;
                instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set
            {
                materials = value != null ? (Material[])value.Clone() : new Material[0];
                instanced = false;
            }
        }

        // Reading material gives this renderer its own copy of the shared material, once.
        public Material material
        {
            get
            {
                if (!instanced && materials.Length > 0 && materials[0] != null)
                {
                    materials[0] = new Material(materials[0]);
                    instanced = true;
                }
                return materials.Length > 0 ? materials[0] : null;
            }
            set
            {
                sharedMaterial = value;
                instanced = true;
            }
        }

        // The mesh bounds moved to where the object is, or an empty box at its position.
        public Bounds bounds
        {
            // Only the position is added, and the transform's rotation and scale are not applied,
            // unlike Unity, whose renderer bounds enclose the mesh after the full transform.
            get
            {
                Vector3 position = transform.position;
                MeshFilter filter = GetComponent<MeshFilter>();
                if (filter != null && filter.sharedMesh != null)
                {
                    Bounds local = filter.sharedMesh.bounds;
                    return new Bounds(position + local.center, local.size);
                }
                return new Bounds(position, Vector3.zero);
            }
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        // No skinning runs, so the baked mesh is the shared mesh as it is.
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException("mesh");
            }
            if (sharedMesh != null)
            {
                mesh.CopyFrom(sharedMesh);
            }
            else
            {
                mesh.Clear();
            }
        }
    }

    public sealed partial class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed partial class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public bool autodestruct { get; set; }
    }

    public sealed partial class TextMesh : Component
    {
        public string text { get; set; } = string.Empty;
        public Color color { get; set; } = Color.white;
    }
}
