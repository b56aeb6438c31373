/*
 * Builds and caches, per sprite, its mesh arrays, two outline chains and a linear vertex-to-uv
 * map, and offers two coroutines that run an action after one frame or after a delay. AA is the
 * only way in to the mesh data. It gathers per-height edge tables and bounding boxes in one pass
 * over the vertices, then hands the tables to Chain to become arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    public static class NLF
    {
        /// <summary>
        /// Mesh data of a sprite: its vertices, uvs and triangles, the left and right edges of its
        /// outline as chains descending in y, and the linear map from vertex to uv.
        /// </summary>
        public sealed class LLF
        {
            public Vector2[] KA;
            public Vector2[] AA;
            public ushort[] FA;
            public Vector2[] RA;
            public Vector2[] HA;
            public Vector2 JA;
            public Vector2 IA;
        }

        /// <summary>
        /// Filled only by AA. A sprite's data is built on the first call, and every later call
        /// returns that same object.
        /// </summary>
        private static readonly Dictionary<Sprite, LLF> cache = new Dictionary<Sprite, LLF>();

        public static LLF AA(Sprite sprite)
        {
            LLF result;
            if (cache.TryGetValue(sprite, out result))
            {
                return result;
            }

            result = new LLF
            {
                KA = sprite.vertices,
                AA = sprite.uv,
                FA = sprite.triangles
            };

            // For each height the leftmost vertex goes to RA and the rightmost to HA.
            var left = new SortedDictionary<float, float>();
            var right = new SortedDictionary<float, float>();
            // The bounds start at the opposite extremes so the first vertex replaces them.
            Vector2 min = new Vector2(float.MaxValue, float.MaxValue), max = new Vector2(float.MinValue, float.MinValue);
            Vector2 uvMin = new Vector2(float.MaxValue, float.MaxValue), uvMax = new Vector2(float.MinValue, float.MinValue);
            for (int i = 0; i < result.KA.Length; i++)
            {
                Vector2 v = result.KA[i];
                float x;
                // Vertices that share a y collapse to one entry per side: with (1,2) and (3,2),
                // left[2] is 1 and right[2] is 3.
                if (!left.TryGetValue(v.y, out x) || v.x < x) left[v.y] = v.x;
                if (!right.TryGetValue(v.y, out x) || v.x > x) right[v.y] = v.x;
                // uv i belongs to vertex i, so both bounding boxes come from the same pass.
                Vector2 uv = result.AA[i];
                min = new Vector2(Mathf.Min(min.x, v.x), Mathf.Min(min.y, v.y));
                max = new Vector2(Mathf.Max(max.x, v.x), Mathf.Max(max.y, v.y));
                uvMin = new Vector2(Mathf.Min(uvMin.x, uv.x), Mathf.Min(uvMin.y, uv.y));
                uvMax = new Vector2(Mathf.Max(uvMax.x, uv.x), Mathf.Max(uvMax.y, uv.y));
            }
            result.RA = Chain(left);
            result.HA = Chain(right);

            Vector2 size = max - min;
            // The scale is uv span over vertex span per axis, or 0 for a flat axis so nothing
            // divides by zero. With x in [-1,1] and uv x in [0.25,0.75], JA.x is 0.25 and IA.x is
            // 0.5. So uv = IA + v*JA maps -1 to 0.25 and 1 to 0.75.
            result.JA = new Vector2(
                size.x > 0 ? (uvMax.x - uvMin.x) / size.x : 0,
                size.y > 0 ? (uvMax.y - uvMin.y) / size.y : 0);
            result.IA = new Vector2(uvMin.x - min.x * result.JA.x, uvMin.y - min.y * result.JA.y);

            cache[sprite] = result;
            return result;
        }

        private static Vector2[] Chain(SortedDictionary<float, float> edge)
        {
            var chain = new Vector2[edge.Count];
            int i = edge.Count;
            foreach (var point in edge)
            {
                // SortedDictionary enumerates y in ascending order, so filling the array from its
                // end yields descending y.
                chain[--i] = new Vector2(point.Value, point.Key);
            }
            return chain;
        }

        /// <summary>
        /// Runs the action on the next frame.
        /// </summary>
        public static IEnumerator KA(Action action)
        {
            yield return null;
            action();
        }

        public static IEnumerator KA(float time, Action action)
        {
            yield return new WaitForSeconds(time);
            action();
        }
    }
}
