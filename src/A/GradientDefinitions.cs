/*
 * Lazily loads one asset named "GradientDefinitions" from Resources and exposes its template
 * material, shader and gradient table through static members. GetTintableMaterial builds a
 * material per gradient id from the template's shader, colors it through InitMaterial and HA, and
 * caches it in a static dictionary. A cached material that has been destroyed is rebuilt on the
 * next request. InitMaterial can also be applied to a material created elsewhere, as the particle
 * components do.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class GradientDefinitions : ScriptableObject
    {
        [SerializeField, UsedImplicitly]
        private Material _materialSource;

        /// <summary>
        /// Key is "<b>Id</b>"
        /// </summary>
        [SerializeField, UsedImplicitly, JXF("Id")]
        private GradientIdToDefinition _gradientDefinitions;

        private static readonly Dictionary<string, Material> s_materials = new Dictionary<string, Material>();

        private static GradientDefinitions s_resource;
        /// <summary>
        /// Unity's overloaded bool test treats a destroyed asset as false, so the asset is loaded
        /// again after it has been unloaded.
        /// </summary>
        private static GradientDefinitions _Resource =>
            s_resource ? s_resource : (s_resource = Resources.Load<GradientDefinitions>("GradientDefinitions"));

        public static Material MaterialSource => _Resource._materialSource;
        public static Shader ShaderSource => MaterialSource.shader;
        public static IEnumerable<string> GradientIds => _Resource._gradientDefinitions.Keys;

        public static GradientDefinition GetGradient(string id)
        {
            // An id with no entry yields null rather than throwing, and callers must handle that.
            return (_Resource._gradientDefinitions.TryGetValue(id, out var gradient) ? gradient : null);
        }

        [System.Serializable]
        public class GradientIdToDefinition : RXF<string, GradientDefinition>
        {
            public GradientIdToDefinition()
            : base(new CWA())
            {
            }
        }

        public static Material GetTintableMaterial(string id)
        {
            // A null id is mapped to the empty-string key so it can be used for the cache lookup,
            // so null and "" share one cached material.
            id = id ?? string.Empty;
            // The second test catches entries whose material Unity has already destroyed, so a
            // dead reference is replaced instead of returned.
            if (!s_materials.TryGetValue(id, out var material) || !material)
            {
                material = new Material(ShaderSource);
                // If the id has no gradient, the new material keeps the shader's default colors
                // but is still cached under that id.
                InitMaterial(id, material);
                s_materials[id] = material;
            }

            return material;
        }

        public static void InitMaterial(string id, Material res)
        {
            var gradient = GetGradient(id);
            if (gradient != null)
            {
                HA(gradient, res);
            }
        }

        public static void HA(GradientDefinition definition, Material res)
        {
            // A null or destroyed material is skipped silently.
            if (!res)
            {
                return;
            }

            // Colors and Positions must each have at least four entries or indexing throws; any
            // entries after the fourth are ignored.
            res.SetColor("_Color1", definition.Colors[0]);
            res.SetColor("_Color2", definition.Colors[1]);
            res.SetColor("_Color3", definition.Colors[2]);
            res.SetColor("_Color4", definition.Colors[3]);
            // The four positions are packed into one Vector4 and set through SetColor, since a
            // Vector4 converts implicitly to a Color.
            res.SetColor(
                "_Points",
                new Vector4(
                    definition.Positions[0],
                    definition.Positions[1],
                    definition.Positions[2],
                    definition.Positions[3]));
        }
    }
}
#pragma warning restore 1591
