/*
 * Applies one layer's look from its descriptor. It can move the layer under the camera, lay tile
 * copies across the level's bounds, and build a new material from the descriptor's shader, colors,
 * Top and Bottom. When this object has a JFO and the scene contains an XFO, JFO values go to the
 * XFO's material and into the layer material. The XFO's viewport position is also passed to the
 * layer material. The new material then replaces a material on every child renderer.
 */
using A;
using UnityEngine;

namespace A
{
    public sealed class LevelLayer : MonoBehaviour
    {
        public LayerDescriptor Descriptor;

        public void Apply(LevelController level, Camera cam)
        {
            if(Descriptor.Sky)
            {
                // Passing false keeps the local transform, so the layer holds its offset relative
                // to the camera.
                transform.SetParent(cam.transform, false);
            }

            if(Descriptor.Tile!=null)
            {
                var sizeX       = Descriptor.Tile.GetComponent<MeshFilter>().sharedMesh.bounds.size.x;
                var bounds      = level.LevelBounds;
                // Tiles cover the bounds in world-width pieces. With sizeX 10 and scale 2,
                // pieceWidth is 20. Bounds from -35 to 70 give tiles -2 through 4, seven copies.
                var pieceWidth  = transform.lossyScale.x * sizeX;
                var startTile   = Mathf.FloorToInt(bounds.min.x / pieceWidth);
                var endTile     = Mathf.CeilToInt(bounds.max.x / pieceWidth);

                for(var i = startTile; i<=endTile; i++)
                {
                    // The position is unscaled because SetParent(transform, false) treats it as
                    // local, so this layer's scale stretches it to i times pieceWidth.
                    var instance = Instantiate(Descriptor.Tile, Vector3.right * sizeX * i, Quaternion.Euler(0, -180f, 0)) as Transform;
                    instance.gameObject.layer = gameObject.layer;
                    instance.SetParent(transform, false);
                }

                // A tile source that is a child of this layer is removed so only the copies
                // remain. DestroyImmediate works outside play mode too.
                if(Descriptor.Tile.parent==transform)
                {
                    DestroyImmediate(Descriptor.Tile.gameObject);
                }
            }

            var m = new Material(Descriptor.Shader);

            LayerDescriptor colorSource;

            // ColorSource lets another layer supply Color1 and Color2. Top and Bottom still come
            // from this layer.
            if(Descriptor.ColorSource==null)
            {
                colorSource = Descriptor;
            }
            else
            {
                colorSource = Descriptor.ColorSource.Descriptor;
            }

            var colorLayer = colorSource;

            m.SetColor("_Color1", colorLayer.Color1);
            m.SetColor("_Color2", colorLayer.Color2);
            m.SetFloat("_Top", Descriptor.Top);
            m.SetFloat("_Bottom", Descriptor.Bottom);

            var light = GetComponent<JFO>();
            var anchor = FindObjectOfType<XFO>();

            if(light!=null && anchor!=null)
            {
                var anchorTransform = anchor.CO;
                var anchorRenderer  = anchorTransform.GetComponent<Renderer>();

                var anchorMaterial = anchorRenderer.material;
                anchorMaterial.mainTexture = light.Z;
                anchorMaterial.SetFloat("_Intensity", light.I);
                anchorMaterial.SetFloat("_Scale", light.CO);

                m.SetColor("_LightColor", light.OO);
                m.SetFloat("_LightScale", LZY.I(light.YO * light.YO, 0f, 1f, -0.01f, 0.04f));
                m.SetColor("_HaloColor", light.ZO);
                m.SetFloat("_HaloScale", 1 / LZY.I(light.PO, 0f, 1f, 0.02f, 1f));
                // Viewport coordinates run from (0,0) at the bottom-left to (1,1) at the top-right
                // of the camera.
                m.SetVector("_LightCenter", cam.WorldToViewportPoint(anchorTransform.position));
            }

            var sharedMaterialRenderers = gameObject.GetComponentsInChildren<Renderer>();

            foreach(var sharedRenderer in sharedMaterialRenderers)
            {
                var mm = sharedRenderer.sharedMaterials;

                // Multi-material renderers have only one slot replaced, with the index clamped.
                // Index 5 with 3 materials uses slot 2. The array is a copy, so it must be
                // assigned back.
                if(mm.Length>1)
                {
                    mm[Mathf.Clamp(Descriptor.MaterialIndex, 0, mm.Length - 1)] = m;
                    sharedRenderer.sharedMaterials                    = mm;
                }
                else
                {
                    sharedRenderer.sharedMaterial = m;
                }
            }
        }

        [System.Serializable]
        public struct LayerDescriptor
        {
            public bool      Sky;
            public Shader    Shader;
            public int       MaterialIndex;
            public Transform Tile;
            public Color     Color1;
            public Color     Color2;
            public float     Top;
            public float     Bottom;
            public LevelLayer ColorSource;

            /// <summary>
            /// Layers that are neither sky nor tiled are cloned once per lap by LevelController.
            /// </summary>
            public bool ForegroundElement => !Sky && Tile==null;
        }
    }
}
