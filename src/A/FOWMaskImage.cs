using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Color = UnityEngine.Color;

namespace A
{
    /// <summary>
    /// Image for visual state of the section
    /// </summary>
    public sealed class FOWMaskImage : Graphic
    {
        #region Properties and fields
        
        /// <summary>
        /// The field of main texture
        /// </summary>
        public override Texture mainTexture => material.mainTexture;

        /// <summary>
        /// Copy of the material with the generated mask texture
        /// </summary>
        public override Material materialForRendering
        {
            get
            {
                // The material copy is made once and refreshed each time this property is read, so the
                // current mask texture is always attached.
                if (_matFog == null)
                {
                    _matFog = new Material(material);
                }
                else
                {
                    _matFog.shader = material.shader;
                    _matFog.CopyPropertiesFromMaterial(material);
                }
                _matFog.SetTexture("_MaskTex", _fogTexture);
                return _matFog;
            }
        }
        
        [SerializeField, UsedImplicitly] private Material _blackMaterial;
        [SerializeField, UsedImplicitly] private Material _gaussMaterial;
        
        /// <summary>
        /// the points to create vertex and texture from
        /// </summary>
        private List<Vector3> _fogPoints = new List<Vector3>();
        
        /// <summary>
        /// triangulated fog vertices
        /// </summary>
        private List<int> _triangles = new List<int>();
        
        /// <summary>
        /// Basesize of the fog mesh
        /// </summary>
        private int _size;
        
        /// <summary>
        /// The texture paintwork result, baked on mask texture
        /// </summary>
        private RenderTexture _fogTexture;
        
        /// <summary>
        /// The material that is rendering the fog, with generated mask texture
        /// </summary>
        private Material _matFog;
        
        #endregion
        
        #region Original Unity methods
        
        protected override void Awake()
        {
            base.Awake();
            // The mesh is built only through the VertexHelper overload of OnPopulateMesh.
            useLegacyMeshGeneration = false;
        }

        /// <summary>
        /// Fill the mesh with the triangulated fog points
        /// </summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
            
            // mask points generate to mesh and set to vertices
            vh.AddUIVertexStream(_fogPoints.Select(GetUIVertex).ToList(), _triangles);
        }
        #endregion

        /// <summary>
        /// Set the parameters of the fog mesh and describe the shape<br/>
        /// The mask texture is rendered from the fog points and blurred, the mesh uses the extruded fog points
        /// </summary>
        /// <param name="data">Shape data containing ::BaseSectionData::FogPoints and ::BaseSectionData::ExtrudedFogPoints</param>
        /// <param name="size">Base size of the fog</param>
        public void Init(BaseConfigurationData.BaseSectionData data, int size)
        {
            _size = size;
            _fogPoints = data.FogPoints;
            TriangulateMesh();

            if (_fogTexture == null)
            {
                // The mask texture is made once and reused by later Init calls; its 256x256 size
                // must match the temporary blur texture.
                _fogTexture = new RenderTexture(256, 256, 0) {wrapMode = TextureWrapMode.Clamp};
            }

            Graphics.SetRenderTarget(_fogTexture);
            // The mask starts black everywhere; only the triangulated fog shape is drawn onto it.
            GL.Clear(false, true, Color.black);

            Mesh mesh = new Mesh();
            mesh.SetVertices(_fogPoints);
            mesh.SetTriangles(_triangles, 0);
            mesh.RecalculateBounds();

            _blackMaterial.SetFloat("_BaseSize", size * 0.5f);

            // black and rasterize things
            if (_blackMaterial.SetPass(0))
            {
                Graphics.DrawMeshNow(mesh, Vector3.zero, Quaternion.identity);
            }

            Graphics.SetRenderTarget(null);
            RenderTexture tempRenderTexture = RenderTexture.GetTemporary(256, 256, 0);

            // first pass
            _gaussMaterial.SetVector("_Offset", Vector2.right * 0.00043402778f);
            Graphics.Blit(_fogTexture, tempRenderTexture, _gaussMaterial);

            // second pass
            _gaussMaterial.SetVector("_Offset", Vector2.up * 0.00043402778f);
            Graphics.Blit(tempRenderTexture, _fogTexture, _gaussMaterial);

            RenderTexture.ReleaseTemporary(tempRenderTexture);

            // prepare the mesh of the image
            _fogPoints = data.ExtrudedFogPoints;
            TriangulateMesh();

            SetVerticesDirty();
            SetMaterialDirty();
        }


        #region Private methods

        /// <summary>
        /// Triangulates the fog points into ::_triangles
        /// </summary>
        private void TriangulateMesh()
        {
            // A new list is made each time; with no points the mesh stays empty and the
            // triangulation is not tried.
            _triangles = new List<int>();
            if (_fogPoints.Count > 0)
            {
                if (!MathMx.WA(_fogPoints.Select(ToVector2).ToList(), _triangles))
                {
                    JLA.YDF("Couldn't triangulate locked section mask!");
                }
            }
        }

        /// <summary>
        /// Make UIVertex from the point: uv0 is the point, uv1 is the point divided by the base size
        /// </summary>
        /// <param name="vec"></param>
        /// <returns></returns>
        private UIVertex GetUIVertex(Vector3 vec)
        {
            UIVertex simpleVert = UIVertex.simpleVert;
            simpleVert.position = vec;
            simpleVert.uv0 = vec;
            // uv1 is the position scaled by the base size; a size of 50 maps point (100, 25) to
            // (2, 0.5). A size of 0 gives infinite values.
            simpleVert.uv1 = vec / _size;
            return simpleVert;
        }

        // get the vector x and y from Vector3 :: x,y,z converted to x,y only
        private static Vector2 ToVector2(Vector3 vec)
        {
            // The implicit conversion drops z.
            return vec;
        }
        #endregion
    }
}
