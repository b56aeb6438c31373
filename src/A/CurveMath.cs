namespace A {
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Uniform Catmull-Rom and cubic Bézier helpers for Vector2 control points. Catmull-Rom
    /// segments pass through p1 at t = 0 and p2 at t = 1.
    /// </summary>
    public static class CurveMath {
        /// <summary>
        ///     Interpolate using Catmull-Rom.
        /// </summary>
        public static Vector2 CatmullRom(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
            // These are twice the polynomial coefficients in t. The single 0.5 factor in the
            // return applies to all of them.
            Vector2 cubic = -p0 + 3.0f * p1 - 3.0f * p2 + p3;
            Vector2 quadratic = 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3;
            Vector2 linear = -p0 + p2;
            Vector2 constant = 2.0f * p1;

            // Horner form of 0.5 * (constant + linear*t + quadratic*t² + cubic*t³). t is not
            // clamped, so values outside 0..1 extrapolate the same cubic.
            return 0.5f * (constant + (linear + (quadratic + cubic * t) * t) * t);
        }

        /// <summary>
        ///     Derivative of the Catmull-Rom interpolation.
        /// </summary>
        public static Vector2 CatmullRomDerivative(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
            Vector2 cubic = -p0 + 3.0f * p1 - 3.0f * p2 + p3;
            Vector2 quadratic = 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3;
            Vector2 linear = -p0 + p2;

            // d/dt of the same cubic: linear + 2*quadratic*t + 3*cubic*t², with the same 0.5
            // factor.
            return 0.5f * ( linear + (2.0f * quadratic + 3.0f * cubic * t) * t);
        }

        /// <summary>
        ///     Convenience function. Deduces the four control points for interpolation and the t value from the given points to
        ///     call CatmullRom();
        /// </summary>
        public static Vector2 InterpolateSegment(List<Vector2> points, int index, float t) {
            // Neighbour indices are clamped so end segments reuse their endpoint. With 4 points
            // and index 0, the control points are 0, 0, 1, 2. i2 is not clamped, so index must be
            // at most Count - 2.
            int i0 = Mathf.Max(0, index - 1);
            int i1 = index;
            int i2 = index + 1;
            int i3 = Mathf.Min(points.Count - 1, index + 2);

            Vector2 p0 = points[i0];
            Vector2 p1 = points[i1];
            Vector2 p2 = points[i2];
            Vector2 p3 = points[i3];

            return CatmullRom(p0, p1, p2, p3, t);
        }

        /// <summary>
        ///     Find the nearest point on a smooth line.
        /// </summary>
        /// <param name="position">Point.</param>
        /// <param name="points">Line to check against. Include a point before and after the desired segment.</param>
        /// <param name="segment">First point of the nearest segment, or -1 if none was found.</param>
        /// <param name="t">The interpolation factor</param>
        public static void FindNearestPoint(Vector2 position, List<Vector2> points, out int segment, out float t) {
            int searchStart = 0;

            // Found nearest point
            int nearestIndex = -1;
            float nearestDistance = float.MaxValue;

            // Distance
            for (int index = 0; index < points.Count; index++) {
                // Vector2 values convert implicitly to Vector3 with z = 0, so this is the plain 2D
                // distance.
                float distance = Vector3.Distance(points[index], position);
                if (distance < nearestDistance) {
                    nearestIndex = index;
                    nearestDistance = distance;
                }
            }

            // Failure
            if (nearestIndex == -1) {
                segment = -1;
                t = 0;

                return;
            }

            // Expand search in either direction
            searchStart = nearestIndex - 1;

            // Search in adjacent sections
            float bestDistance = float.MaxValue;
            int bestSegment = -1;
            float bestT = 0;
            for (int current = searchStart; current < searchStart + 2; current++) {
                // Index -1 and the last point do not start a segment.
                if (current < 0 || current >= points.Count - 1) {
                    continue;
                }

                // Binary search
                float low = 0.0f;
                float high = 1.0f;

                // Each step halves the t range toward the closer endpoint. After 16 steps the
                // range is 1/65536 of a segment. The result is the best endpoint sampled along
                // that path.
                for (int step = 0; step < 16; step++) {
                    Vector3 lowPoint = InterpolateSegment(points, current, low);
                    Vector3 highPoint = InterpolateSegment(points, current, high);

                    float middle = (low + high) * 0.5f;

                    float lowDistance = Vector3.Distance(lowPoint, position);
                    float highDistance = Vector3.Distance(highPoint, position);

                    if (lowDistance < highDistance) {
                        if (lowDistance < bestDistance) {
                            bestSegment = current;
                            bestT = low;
                            bestDistance = lowDistance;
                        }

                        high = middle;
                    } else {
                        if (highDistance < bestDistance) {
                            bestSegment = current;
                            bestT = high;
                            bestDistance = highDistance;
                        }

                        low = middle;
                    }
                }
            }

            // bestSegment stays -1 when no adjacent segment exists, for example with a single
            // point.
            if (bestSegment >= 0) {
                segment = bestSegment;
                t = bestT;
            } else {
                segment = -1;
                t = 0;
            }
        }

        /// <summary>
        ///     Helper function to find a point on a smooth curve, given an X point. This is a good helper function to determine
        ///     the Y value at a specific X along a curve.
        /// </summary>
        /// <returns><c>true</c> if x lies within the curve, <c>false</c> otherwise.</returns>
        public static bool TryGetYAtX(List<Vector2> points, float x, out float y, float precision) {
            // At least one segment is needed.
            if (points.Count < 2) {
                y = 0;

                return false;
            }

            // Binaryish search: Find segment with fewest operations.
            int lower = 0;
            float lowerX = points[lower].x;

            int upper = points.Count - 1;
            float upperX = points[upper].x;
            // Points are expected in ascending x. An x outside the first and last control point
            // fails.
            if (x < lowerX || x > upperX) {
                y = 0;

                return false;
            }

            while (true) {
                if (upper - lower <= 1) {
                    break;
                }

                // Bisects on control-point x until upper = lower + 1 and points[lower].x <= x <=
                // points[upper].x.
                int middle = (int) ((upper + lower) * 0.5f);
                if (middle == lower || middle == upper) {
                    break;
                }

                float middleX = points[middle].x;
                if (x < middleX) {
                    upper = middle;
                    upperX = middleX;
                } else {
                    lower = middle;
                    lowerX = middleX;
                }
            }

            // Binary search
            float low = 0.0f;
            float high = 1.0f;

            y = 0;
            lowerX = points[lower].x;
            upperX = points[lower + 1].x;

            // The starting t is a linear guess from the control-point x values. Curve x is not
            // linear in t, so bisection refines it.
            float t = (x - lowerX) / (upperX - lowerX);
            for (int step = 0; step < 8; step++) {
                Vector2 point = InterpolateSegment(points, lower, t);

                if (x < point.x) {
                    high = t;
                    upperX = point.x;
                } else {
                    low = t;
                    lowerX = point.x;
                }

                y = point.y;
                // Stops once the sampled x is within precision of the target. After 8 steps the last
                // sample's y is returned, still with true.
                if (Mathf.Abs(point.x - x) < precision) {
                    return true;
                }

                t = (low + high) * 0.5f;
            }

            return true;
        }

        /// <summary>
        ///     Find an index within a smooth curve.
        /// </summary>
        /// <returns>The closest index.</returns>
        /// <param name="position">Position.</param>
        /// <param name="points">Segments.</param>
        /// <param name="maxDistance">Max distance.</param>
        public static int FindClosestIndex(Vector2 position, List<Vector2> points, float maxDistance = float.MaxValue) {
            int closestIndex = -1;
            // maxDistance is an exclusive cutoff. The result is -1 when no point is strictly
            // closer.
            float closestDistance = maxDistance;
            for (int index = 0; index < points.Count; index++) {
                float distance = Vector2.Distance(position, points[index]);

                if (distance < closestDistance) {
                    closestIndex = index;
                    closestDistance = distance;
                }
            }

            return closestIndex;
        }

        /// <summary>
        ///     Simple Beizer interpolation.
        /// </summary>
        public static Vector2 Bezier(Vector2 p0, Vector2 p1, Vector2 p2, Vector2 p3, float t) {
            float u = 1f - t;
            float uu = u * u;
            float uuu = uu * u;

            float tt = t * t;
            float ttt = tt * t;

            // Cubic Bernstein form. The curve starts at p0 and ends at p3, while p1 and p2 only
            // pull it. At t = 0.5 the weights are 1/8, 3/8, 3/8, 1/8.
            return uuu * p0 + 3f * uu * t * p1 + 3f * u * tt * p2 + ttt * p3;
        }
    }
}
