/*
 * Float and 2D geometry helpers: range remapping, ray projection, layered noise, perpendiculars,
 * line intersection, Catmull-Rom curves and triangulation. PathTo samples CatmullRom along a point
 * list and uses KA to place each output point inside a chord. WA runs CounterClockwise on a copy
 * of the points, then clips ears tested with the private Triangle type. No method keeps state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace A {
    public static class MathMx {
        /// <summary>
        /// Maps a from b..c onto d..e without clamping; a=15, b=10, c=20, d=0, e=100 gives t=0.5
        /// and returns 50.
        /// </summary>
        public static float Z(float a, float b, float c, float d, float e) {
            float t = (a - b) / (c - b);
            return d + t * (e - d);
        }

        /// <summary>
        /// Same as Z with t clamped to 0..1, so a=25 over 10..20 returns e.
        /// </summary>
        public static float I(float a, float b, float c, float d, float e) {
            float t = Mathf.Clamp01((a - b) / (c - b));
            return d + t * (e - d);
        }
        
        /// <summary>
        /// Clamped fraction of the way from b to c; a=12, b=10, c=20 gives 0.2.
        /// </summary>
        public static float KA(float a, float b, float c) {
            float t = Mathf.Clamp01((a - b) / (c - b));
            return t;
        }

        /// <summary>
        /// Distance along the ray to the plane z = zToBe; origin z -10, direction z 2 and zToBe 0
        /// give 5. A direction with z near zero falls back to distance 1.
        /// </summary>
        public static Vector3 PointOnZAxis(Ray ray, float zToBe = 0f) {
            float zDiff = zToBe - ray.origin.z;
            float dist = Mathf.Approximately(ray.direction.z, 0f) ? 1f : zDiff / ray.direction.z;
            var point = ray.origin + ray.direction * dist;
            return point;
        }

        internal static Vector2 LerpClamped(float a, float b, Vector2 c, int d, Vector2  e) {
            float t = Mathf.Clamp01((a - b) / (d - b));
            return c + t * (e - c);
        }
        
        /// <summary>
        /// Sums depth octaves of Unity Perlin noise along y=0, each centred by subtracting 0.5;
        /// frequency doubles per octave and amplitude is (1/roughness)^i, so roughness 2 gives 1,
        /// 0.5, 0.25. Depth 0 returns 0.
        /// </summary>
        public static float PerlinNoise(float x, int depth, float roughness) {
            float result = 0f;
            for (var i = 0; i < depth; ++i) {
                float frequency = 1 << i;
                result += (Mathf.PerlinNoise(x * frequency, 0f) - 0.5f) * Mathf.Pow(1f / roughness, i);
            }

            return result;
        }


        #region Internal
        /// <summary>
        /// Unity's normalized turns a near-zero vector into zero, so equal points give a zero
        /// result.
        /// </summary>
        internal static Vector2 ToRightAngled(Vector2 fromPoint, Vector2 awayPoint) {
            Vector2 normalized = (awayPoint - fromPoint).normalized;
            return ToRightAngled(normalized);
        }

        /// <summary>
        /// Quarter turn counterclockwise: (1,0) becomes (0,1); ToLeftAngled turns the other way.
        /// </summary>
        internal static Vector2 ToRightAngled(Vector2 v) {
            return new Vector2(-v.y, v.x);
        }
        
        internal static Vector2 ToLeftAngled(Vector2 v) {
            return new Vector2(v.y, -v.x);
        }

        /// <summary>
        /// Vector3.Angle gives 0..180 degrees; the sign follows the z of the cross product, and
        /// Mathf.Sign returns 1 for zero.
        /// </summary>
        internal static float AngleSigned(Vector3 v1, Vector3 v2) {
            float angle = Vector3.Angle(v1, v2);
            float sign = Mathf.Sign(Vector3.Cross(v1, v2).z);
            return angle * sign;
        }
        #endregion

        /// <summary>
        /// Meets the line through ia along ib with the line through ja along jb: a line is all p
        /// with cross(p, direction) equal to its constant ta or tb. Example: ia=(0,1), ib=(1,0),
        /// ja=(2,0), jb=(0,1) give ta=-1, tb=2, d=1, k=(2,1).
        /// </summary>
        internal static bool Intersection(Vector2 ia, Vector2 ib, Vector2 ja, Vector2 jb, out Vector2 k) { 
            float ta = ia.x * ib.y - ia.y * ib.x;
            float tb = ja.x * jb.y - ja.y * jb.x;
            float d  = ib.x * jb.y - ib.y * jb.x;
            if (Mathf.Approximately(d, 0f)) {
                k = new Vector2();
                return false;
            }
            
            k = new Vector2(tb * ib.x - ta * jb.x, tb * ib.y - ta * jb.y) / d;
            return true;
        }
        
        
        /// <summary>
        /// Horner form of the cubic; t=0 yields v1 and t=1 yields v2.
        /// </summary>
        public static Vector2 CatmullRom(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float t)
        {
            var c3 = -v0 + 3f*v1 - 3f*v2 + v3;
            var c2 = 2f*v0 - 5f*v1 + 4f*v2 - v3;
            var c1 = -v0 + v2;
            var c0 = 2f*v1;

            return 0.5f*(c0 + (c1 + (c2 + c3*t)*t)*t);
        }
	

        /// <summary>
        /// The whole part of t picks the segment and the fraction is the local parameter; indices
        /// are clamped, so ends repeat their point. With 4 points, t=1.25 uses indices 0,1,2,3 at
        /// local 0.25.
        /// </summary>
        public static Vector2 CatmullRom(List<Vector2> points, float t) {
        	
            var index = Mathf.FloorToInt(t);
            var p0 = Mathf.Max(0, index - 1);
            var p1 = Mathf.Min(points.Count - 1, index);
            var p2 = Mathf.Min(points.Count - 1, index + 1);
            var p3 = Mathf.Min(points.Count  - 1, index + 2);

            return MathMx.CatmullRom(points[p0], points[p1], points[p2], points[p3], t - index);
        }


        public static List<Vector2> PathTo(List<Vector2> list, float offset, int max) {
            return PathTo(list, new float[] {offset}, max);
        }

        /// <summary>
        /// Walks the curve in parameter steps of 0.01, summing chord lengths, and emits a point
        /// whenever the length passes the current spacing. The first input point always leads a
        /// non-empty result, and the walk stops at the curve end or at maxCount points.
        /// </summary>
        public static List<Vector2> PathTo(List<Vector2> points, float[] steps, int maxCount) {
            var result = new List<Vector2>();
            if (points.Count == 0) {
                return result;
            }

            result.Add(points[0]);
            var length = 0f;
            var t = 0f;
            var a = points[0];
            const float step = 0.01F;

            while (result.Count < maxCount) {
                t += step;

                if (t > points.Count - 1) {
                    break;
                }
            
                var b = CatmullRom(points, t);
                var previous = length;
                length += Vector2.Distance(a, b);
                // Spacings cycle by the number of gaps so far; steps {1, 2} give gaps 1, 2, 1, 2.
                var off = steps[(result.Count - 1) % steps.Length];
                
                // The point is placed where off fell inside the chord: previous 0.9, length 1.1,
                // off 1 gives KA 0.5. The 0.1 overshoot carries into the next gap, and at most one
                // point is added per step.
                if (length > off) {
                    result.Add(Vector2.Lerp(a, b, KA(off, previous, length)));
                    length -= off;
                }

                a = b;
            }

            return result;
        }

        /// <summary>
        /// Term-by-term derivative of the CatmullRom cubic; at t=0 it is 0.5(v2 - v0).
        /// </summary>
        public static Vector2 CatmullRomDr(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float t)
        {
            var c3 = -v0 + 3f*v1 - 3f*v2 + v3;
            var c2 = 2f*v0 - 5f*v1 + 4f*v2 - v3;
            var c1 = -v0 + v2;
        
            return 0.5f*(c1 + (2f*c2 + 3f*c3*t)*t);
        }

        /// <summary>
        /// Uses the first vertex with the greatest x and reverses the list in place when the turn
        /// there is left (positive cross z), so afterwards that turn is right or straight. An empty
        /// list is left unchanged.
        /// </summary>
        public static void CounterClockwise(List<Vector2> points) {
            var n = points.Count;
            var cur = float.MinValue;
            var i = -1;
            for (var k = 0; k < n; k++) {
                var x = points[k].x;
                if (!(x > cur)) {
                    continue;
                }
                i = k;
                cur = x;
            }

            if (i < 0) {
                return;
            }
            
            var prev = points[(i + n - 1) % n];
            var vert = points[i];
            var next = points[(i + 1) % n];
            var area = Vector3.Cross(vert - prev, next - vert).z;
            if (area > 0f) {
                points.Reverse();
            }
        }
        private struct Triangle
        {
            private readonly Vector2 _a;
            private readonly Vector2 _b;
            private readonly Vector2 _c;
            private readonly Vector2 _normalAB;
            private readonly Vector2 _normalBC;
            private readonly Vector2 _normalCA;

            private readonly bool _isConvex;

            public Triangle(Vector2 a, Vector2 b, Vector2 c)
            {
                _a = a;
                _b = b;
                _c = c;

                var ab    = _b - _a;
                var bc    = _c - _b;
                var ca    = _a - _c;
                _normalAB = new Vector2(-ab.y, ab.x);
                _normalBC = new Vector2(-bc.y, bc.x);
                this._normalCA = new Vector2(-ca.y, ca.x);
                
                // A negative dot of AB's left normal with BC means a right turn at B, the corner
                // order CounterClockwise leaves.
                _isConvex = Vector2.Dot(_normalAB, bc) < 0f;
            }

            public bool IsConvex => _isConvex;
            /// <summary>
            /// Contained means on the non-left side of all three edges, with edge points included.
            /// </summary>
            public bool Contains(Vector2 vert) {
                return Vector2.Dot(_normalAB, vert - _a) <= 0f
                    && Vector2.Dot(_normalBC, vert - _b) <= 0f
                    && Vector2.Dot(this._normalCA, vert - _c) <= 0f;
            }
        }

        /// <summary>
        /// Indices written to outTriangles are positions in the reordered copy, three per triangle.
        /// Only consecutive triples are tried, without wrapping past the end of the list. Returns
        /// false when a pass finds no ear.
        /// </summary>
        public static bool WA(List<Vector2> points, List<int> outTriangles) {
            outTriangles.Clear();
            var vertices = new List<Vector2>(points);
            CounterClockwise(vertices);

            var poolTriangles = new List<int>();
            for (var i = 0; i < vertices.Count; i++) {
                poolTriangles.Add(i);
            }
            
            
            while (poolTriangles.Count > 3) {
                var lastIndex = poolTriangles.Count - 2;
                for (var i = 0; i < lastIndex; i++) {
                    var tri = new Triangle(vertices[i], vertices[i + 1], vertices[i + 2]);
                    if (!tri.IsConvex) {
                        continue;
                    }
                    
                    var isCorner = true;
                    for (var j = 0; j < poolTriangles.Count; j++) {
                        // The ear's own corners are skipped; any other vertex inside or on it
                        // rejects the ear.
                        if ((j >= i && j <= i + 2) || !tri.Contains(vertices[j])) continue;
                        isCorner = false;
                        break;
                    }
                    if (!isCorner) {
                        continue;
                    }
                    
                    outTriangles.Add(poolTriangles[i]);
                    outTriangles.Add(poolTriangles[i + 1]);
                    outTriangles.Add(poolTriangles[i + 2]);
                    // Removing the middle corner clips the ear from both parallel lists, and break
                    // restarts the scan.
                    vertices.RemoveAt(i + 1);
                    poolTriangles.RemoveAt(i + 1);
                    
                    break;
                }

                // A clipped ear lowers Count by one, making this false; it holds only when no ear
                // was found.
                if (lastIndex <= poolTriangles.Count - 2) {
                    return false;
                }
            }
            
            outTriangles.Add(poolTriangles[0]);
            outTriangles.Add(poolTriangles[1]);
            outTriangles.Add(poolTriangles[2]);
            return true;
        }

        /// <summary>
        /// Where the line through a along b meets the line through c along d. Parallel lines do
        /// not meet: the result is false and e is a.
        /// </summary>
        public static bool CA(Vector2 a, Vector2 b, Vector2 c, Vector2 d, out Vector2 e) {
            float cross = b.x * d.y - b.y * d.x;
            if (Mathf.Approximately(cross, 0f)) {
                e = a;
                return false;
            }
            Vector2 ac = c - a;
            // Example: a=(0,0), b=(1,0), c=(3,2), d=(0,1) give cross 1, t=3, e=(3,0).
            float t = (ac.x * d.y - ac.y * d.x) / cross;
            e = a + b * t;
            return true;
        }
    }
}
