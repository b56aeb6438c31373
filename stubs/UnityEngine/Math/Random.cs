// Stand-in of Unity's Random: a shared pseudo-random source (System.Random) for ranges, unit values,
// points in the unit sphere and random colours.
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        private static readonly object Gate = new object();
        private static System.Random source = new System.Random();

        public static void InitState(int seed)
        {
            lock (Gate)
            {
                source = new System.Random(seed);
            }
        }

        private static double Next()
        {
            lock (Gate)
            {
                return source.NextDouble();
            }
        }

        // In [0, 1], both ends included.
        public static float value
        {
            get
            {
                lock (Gate)
                {
                    return source.Next(0, 16777217) / 16777216f;
                }
            }
        }

        // In [min, max], both ends included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // In [min, max), the upper end excluded; min when max <= min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            lock (Gate)
            {
                return source.Next(min, max);
            }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3((float)(Next() * 2.0 - 1.0), (float)(Next() * 2.0 - 1.0), (float)(Next() * 2.0 - 1.0));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // Hue, saturation, value and alpha each picked within its own range.
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax,
            float valueMin, float valueMax, float alphaMin, float alphaMax)
        {
            float h = Mathf.Lerp(hueMin, hueMax, value);
            float s = Mathf.Lerp(saturationMin, saturationMax, value);
            float v = Mathf.Lerp(valueMin, valueMax, value);
            Color c = Color.HSVToRGB(h, s, v);
            c.a = Mathf.Lerp(alphaMin, alphaMax, value);
            return c;
        }
    }
}
