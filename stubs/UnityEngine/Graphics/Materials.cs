// Stand-in of Unity's materials and shaders: shader names, property ids and material properties kept
// in dictionaries so that what is set can be read back. Nothing is compiled or drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader : Object
    {
        private static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        private static readonly Dictionary<string, int> propertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, float> globalFloats = new Dictionary<int, float>();

        private Shader(string shaderName)
        {
            name = shaderName;
        }

        // Shaders are known by name; the first lookup of a name registers it.
        public static Shader Find(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            Shader shader;
            // Any non-empty name yields a shader here, whereas Unity's Find gives null for a name
            // no available shader has.
            if (!shaders.TryGetValue(name, out shader))
            {
                shader = new Shader(name);
                shaders[name] = shader;
            }
            return shader;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!propertyIds.TryGetValue(name ?? string.Empty, out id))
            {
                id = propertyIds.Count + 1;
                propertyIds[name ?? string.Empty] = id;
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value) { globalFloats[PropertyToID(name)] = value; }
        public static void SetGlobalFloat(int nameID, float value) { globalFloats[nameID] = value; }

        public static float GetGlobalFloat(string name)
        {
            float value;
            return globalFloats.TryGetValue(PropertyToID(name), out value) ? value : 0f;
        }

    }

    public partial class ShaderVariantCollection : Object
    {
        public bool isWarmedUp { get; private set; }

        public void WarmUp()
        {
            isWarmedUp = true;
        }
    }

    public partial class Material : Object
    {
        private const string ColorProperty = "_Color";
        private const string MainTexProperty = "_MainTex";

        private readonly Dictionary<int, float> floats = new Dictionary<int, float>();
        private readonly Dictionary<int, Vector4> vectors = new Dictionary<int, Vector4>();
        private readonly Dictionary<int, Texture> textures = new Dictionary<int, Texture>();
        private readonly Dictionary<int, Vector2> offsets = new Dictionary<int, Vector2>();
        private readonly Dictionary<int, Vector2> scales = new Dictionary<int, Vector2>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
        }

        public Material(Material source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            shader = source.shader;
            name = source.name;
            renderQueue = source.renderQueue;
            CopyPropertiesFromMaterial(source);
        }

        public Shader shader { get; set; }
        /// <summary>
        /// A fixed 2000 unless set; Unity's getter gives the shader's own queue until the material
        /// overrides it.
        /// </summary>
        public int renderQueue { get; set; } = 2000;

        public Color color
        {
            get { return HasProperty(ColorProperty) ? GetColor(ColorProperty) : Color.white; }
            set { SetColor(ColorProperty, value); }
        }

        public Texture mainTexture
        {
            get { return GetTexture(MainTexProperty); }
            set { SetTexture(MainTexProperty, value); }
        }

        public Vector2 mainTextureOffset
        {
            get { return GetTextureOffset(MainTexProperty); }
            set { SetTextureOffset(MainTexProperty, value); }
        }

        public Vector2 mainTextureScale
        {
            get { return GetTextureScale(MainTexProperty); }
            set { SetTextureScale(MainTexProperty, value); }
        }

        public void CopyPropertiesFromMaterial(Material source)
        {
            foreach (KeyValuePair<int, float> pair in source.floats) floats[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Vector4> pair in source.vectors) vectors[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Texture> pair in source.textures) textures[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Vector2> pair in source.offsets) offsets[pair.Key] = pair.Value;
            foreach (KeyValuePair<int, Vector2> pair in source.scales) scales[pair.Key] = pair.Value;
        }

        public bool HasProperty(string name) { return HasProperty(Shader.PropertyToID(name)); }

        public bool HasProperty(int nameID)
        {
            // Unlike Unity, which asks whether the shader declares the property, this is true only
            // once the property has been set as a float, vector, colour or texture; offsets and
            // scales do not count. So color reads white until SetColor is called.
            return floats.ContainsKey(nameID) || vectors.ContainsKey(nameID) || textures.ContainsKey(nameID);
        }

        public void SetFloat(string name, float value) { SetFloat(Shader.PropertyToID(name), value); }
        public void SetFloat(int nameID, float value) { floats[nameID] = value; }
        public float GetFloat(string name) { return GetFloat(Shader.PropertyToID(name)); }

        public float GetFloat(int nameID)
        {
            float value;
            return floats.TryGetValue(nameID, out value) ? value : 0f;
        }

        public void SetInt(string name, int value) { SetFloat(name, value); }
        public void SetInt(int nameID, int value) { SetFloat(nameID, value); }
        public int GetInt(string name) { return (int)GetFloat(name); }
        public int GetInt(int nameID) { return (int)GetFloat(nameID); }

        public void SetVector(string name, Vector4 value) { SetVector(Shader.PropertyToID(name), value); }
        public void SetVector(int nameID, Vector4 value) { vectors[nameID] = value; }
        public Vector4 GetVector(string name) { return GetVector(Shader.PropertyToID(name)); }

        public Vector4 GetVector(int nameID)
        {
            Vector4 value;
            return vectors.TryGetValue(nameID, out value) ? value : new Vector4(0f, 0f, 0f, 0f);
        }

        public void SetColor(string name, Color value) { SetVector(name, value); }
        public void SetColor(int nameID, Color value) { SetVector(nameID, value); }
        public Color GetColor(string name) { return GetVector(name); }
        public Color GetColor(int nameID) { return GetVector(nameID); }

        public void SetTexture(string name, Texture value) { SetTexture(Shader.PropertyToID(name), value); }
        public void SetTexture(int nameID, Texture value) { textures[nameID] = value; }
        public Texture GetTexture(string name) { return GetTexture(Shader.PropertyToID(name)); }

        public Texture GetTexture(int nameID)
        {
            Texture value;
            return textures.TryGetValue(nameID, out value) ? value : null;
        }

        public void SetTextureOffset(string name, Vector2 value) { offsets[Shader.PropertyToID(name)] = value; }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 value;
            return offsets.TryGetValue(Shader.PropertyToID(name), out value) ? value : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string name, Vector2 value) { scales[Shader.PropertyToID(name)] = value; }

        public Vector2 GetTextureScale(string name)
        {
            Vector2 value;
            return scales.TryGetValue(Shader.PropertyToID(name), out value) ? value : new Vector2(1f, 1f);
        }

        // Nothing is drawn; a pass is ready whenever the material has a shader.
        public bool SetPass(int pass)
        {
            return shader != null;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        Zero = 0,
        One = 1,
        DstColor = 2,
        SrcColor = 3,
        OneMinusDstColor = 4,
        SrcAlpha = 5,
        OneMinusSrcColor = 6,
        DstAlpha = 7,
        OneMinusDstAlpha = 8,
        SrcAlphaSaturate = 9,
        OneMinusSrcAlpha = 10
    }
}
