// Stand-in of Unity's canvas-side types (Canvas, CanvasGroup, CanvasRenderer, UIVertex, text
// anchors) and of Camera, with the state the game reads back and plain view mappings.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft,
        UpperCenter,
        UpperRight,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        LowerLeft,
        LowerCenter,
        LowerRight
    }

    public enum HorizontalWrapMode
    {
        Wrap,
        Overflow
    }

    public enum VerticalWrapMode
    {
        Truncate,
        Overflow
    }

    public enum RenderMode
    {
        ScreenSpaceOverlay,
        ScreenSpaceCamera,
        WorldSpace
    }

    public partial interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
    }

    [Serializable]
    public partial class RectOffset
    {
        public RectOffset()
        {
        }

        public RectOffset(int left, int right, int top, int bottom)
        {
            this.left = left;
            this.right = right;
            this.top = top;
            this.bottom = bottom;
        }

        public int left { get; set; }
        public int right { get; set; }
        public int top { get; set; }
        public int bottom { get; set; }

        public int horizontal
        {
            get { return left + right; }
        }

        public int vertical
        {
            get { return top + bottom; }
        }
    }

    [Serializable]
    public partial struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public Vector2 uv2;
        public Vector2 uv3;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero,
            uv2 = Vector2.zero,
            uv3 = Vector2.zero
        };
    }

    public sealed partial class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; } = RenderMode.ScreenSpaceOverlay;
        public float scaleFactor { get; set; } = 1f;
        public float referencePixelsPerUnit { get; set; } = 100f;
        public int sortingOrder { get; set; }
        public bool overrideSorting { get; set; }

        // Brings every canvas up to date: pending layouts first, then the meshes of changed graphics.
        public static void ForceUpdateCanvases()
        {
            UnityEngine.UI.LayoutRebuilder.RebuildPending();
            UnityEngine.UI.Graphic.RebuildDirtyGraphics();
        }

        // The outermost canvas above this one (or this one).
        public Canvas rootCanvas
        {
            get
            {
                Canvas root = this;
                Transform parent = transform.parent;
                while (parent != null)
                {
                    Canvas canvas = parent.GetComponent<Canvas>();
                    if (canvas != null)
                    {
                        root = canvas;
                    }
                    parent = parent.parent;
                }
                return root;
            }
        }
    }

    public sealed partial class CanvasGroup : Behaviour, ICanvasRaycastFilter
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;

        public bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera)
        {
            return blocksRaycasts;
        }
    }

    public sealed partial class CanvasRenderer : Component
    {
        private readonly List<Material> materials = new List<Material>();
        private Color color = Color.white;
        private float alpha = 1f;

        public Mesh mesh { get; private set; }

        public int materialCount
        {
            get { return materials.Count; }
            set
            {
                while (materials.Count < value)
                {
                    materials.Add(null);
                }
                while (materials.Count > Math.Max(0, value))
                {
                    materials.RemoveAt(materials.Count - 1);
                }
            }
        }

        public void SetMesh(Mesh mesh)
        {
            this.mesh = mesh;
        }

        public void SetMaterial(Material material, int index)
        {
            if (materials.Count <= index)
            {
                materialCount = index + 1;
            }
            materials[index] = material;
        }

        /// <summary>
        /// The texture argument is ignored; Unity also sets it as the renderer's texture.
        /// </summary>
        public void SetMaterial(Material material, Texture texture)
        {
            materialCount = Math.Max(materialCount, 1);
            materials[0] = material;
        }

        public Material GetMaterial()
        {
            return GetMaterial(0);
        }

        public Material GetMaterial(int index)
        {
            return index >= 0 && index < materials.Count ? materials[index] : null;
        }

        public void SetColor(Color color)
        {
            this.color = color;
        }

        public Color GetColor()
        {
            return color;
        }

        public void SetAlpha(float alpha)
        {
            this.alpha = alpha;
        }

        public float GetAlpha()
        {
            return alpha;
        }

        public void Clear()
        {
            mesh = null;
            materials.Clear();
        }
    }

    public partial class Camera : Behaviour
    {
        /// <summary>
        /// Unity cameras start as perspective; this stub starts orthographic, and its view mappings
        /// below are orthographic whatever this flag holds.
        /// </summary>
        public bool orthographic { get; set; } = true;
        public float orthographicSize { get; set; } = 5f;
        public RenderTexture targetTexture { get; set; }
        public Matrix4x4 projectionMatrix { get; set; } = Matrix4x4.identity;

        public static Camera main
        {
            get
            {
                // Unity gives the first enabled camera tagged MainCamera; this takes the camera on
                // whichever tagged object is found, enabled or not.
                GameObject tagged = GameObject.FindGameObjectWithTag("MainCamera");
                return tagged != null ? tagged.GetComponent<Camera>() : null;
            }
        }

        public int pixelWidth
        {
            get { return targetTexture != null ? targetTexture.width : Screen.width; }
        }

        public int pixelHeight
        {
            get { return targetTexture != null ? targetTexture.height : Screen.height; }
        }

        public float aspect
        {
            get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; }
        }

        // An orthographic view looking down +z from the camera's position: the camera sits at the
        // viewport's centre and orthographicSize is half its height in world units.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            // Rotation, projectionMatrix and the viewport rect are ignored, unlike Unity. With
            // orthographicSize 5 and a 1920 by 960 screen, height is 10 and width 20, so a point 5
            // units right of the camera gives x = 5 / 20 + 0.5 = 0.75.
            Vector3 local = position - transform.position;
            float height = orthographicSize * 2f;
            float width = height * aspect;
            return new Vector3(
                width != 0f ? local.x / width + 0.5f : 0.5f,
                height != 0f ? local.y / height + 0.5f : 0.5f,
                local.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float height = orthographicSize * 2f;
            float width = height * aspect;
            return transform.position + new Vector3((position.x - 0.5f) * width, (position.y - 0.5f) * height, position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 viewport = WorldToViewportPoint(position);
            return new Vector3(viewport.x * pixelWidth, viewport.y * pixelHeight, viewport.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float w = pixelWidth;
            float h = pixelHeight;
            return ViewportToWorldPoint(new Vector3(w != 0f ? position.x / w : 0f, h != 0f ? position.y / h : 0f, position.z));
        }

        public Ray ViewportPointToRay(Vector3 position)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, Vector3.forward);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, 0f));
            return new Ray(origin, Vector3.forward);
        }

        /// <summary>
        /// Unlike Unity, neither call renders anything or writes to targetTexture.
        /// </summary>
        public void Render()
        {
        }

        public void RenderWithShader(Shader shader, string replacementTag)
        {
        }
    }
}
