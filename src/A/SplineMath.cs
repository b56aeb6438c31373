using System;
using System.Collections.Generic;
using UnityEngine;

namespace A {
  /// <summary>
  /// Calculations required to construct and verify validity of splines.
  /// </summary>
  public static class SplineMath {
    /// <summary>
    /// Gets a point on the Catmull-Rom segment between v1 and v2 at t.
    /// </summary>
    public static Vector2 Interpolate(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float t) {
      // Catmull-Rom coefficients, evaluated in Horner form. t=0 yields v1 and t=1 yields v2.
      Vector2 a0 = -v0 + 3 * v1 - 3 * v2 + v3;
      Vector2 a1 = 2 * v0 - 5 * v1 + 4 * v2 - v3;
      Vector2 a2 = -v0 + v2;
      Vector2 a3 = 2 * v1;

      return 0.5f * ((a2 + (a1 + (a0 * t)) * t) * t + a3);
    }

    /// <summary>
    /// Computes the derivative of the Catmull-Rom segment between v1 and v2 at t.
    /// </summary>
    public static Vector2 Derivative(Vector2 v0, Vector2 v1, Vector2 v2, Vector2 v3, float t) {
      Vector2 a0 = -v0 + (3 * v1) - (3 * v2) + v3;
      Vector2 a1 = (2 * v0) - (5 * v1) + (4 * v2) - v3;
      Vector2 a2 = -v0 + v2;

      // Derivative of 0.5*(a0 t³ + a1 t² + a2 t + a3), which is 0.5*(3 a0 t² + 2 a1 t + a2).
      return 0.5f * (a2 + (2 * a1 + (3 * a0 * t)) * t);
    }

    /// <summary>
    /// Interpolates the points with Catmull-Rom algorithm.
    /// </summary>
    public static Vector2 GetValueOnCurve(List<Vector2> points, int index, float t) {
      // At the ends the missing neighbour is replaced by the end knot itself. i2 is not clamped,
      // so index must be in [0, Count-2].
      var i0 = Mathf.Max(0, index - 1);
      var i1 = index;
      var i2 = index + 1;
      var i3 = Mathf.Min(points.Count - 1, index + 2);

      var v0 = points[i0];
      var v1 = points[i1];
      var v2 = points[i2];
      var v3 = points[i3];

      return Interpolate(v0, v1, v2, v3, t);
    }

    public static void FindInterval(Vector2 point, List<Vector2> curve, out int index, out float t) {
      var knotId = 0;
      var closestKnot = -1;
      var distance = float.MaxValue;

      for (var i = 0; i < curve.Count; ++i) {
        // The Vector2 values convert to Vector3 with z = 0.
        var d2 = Vector3.Distance(curve[i], point);

        if (d2 < distance) {
          closestKnot = i;
          distance = d2;
        }
      }

      if (closestKnot == -1) {
        index = -1;
        t = 0;
        return;
      }

      // Only the two segments touching the nearest knot are searched. Those outside the curve are
      // skipped below.
      knotId = closestKnot - 1;



      // Find the interval with the closest point
      var closestDistance = float.MaxValue;
      var closestKnot1 = -1;
      var closestT = 0.0f;

      for (var i = knotId; i < (knotId + 2); ++i) {
        if (i < 0 || i >= (curve.Count - 1)) {
          continue;
        }

        // Prepare starting interval
        var t0 = 0.0f;
        var t1 = 1.0f;

        // Root search loop
        for (var n = 0; n < 16; ++n) {
          var p0 = GetValueOnCurve(curve, i, t0);
          var p1 = GetValueOnCurve(curve, i, t1);

          var actualT = (t0 + t1) * 0.5f;
          var distance0 = Vector3.Distance(p0, point);
          var distance1 = Vector3.Distance(p1, point);

          if (distance0 < distance1) {
            if (distance0 < closestDistance) {
              closestKnot1 = i;
              closestT = t0;
              closestDistance = distance0;
            }

            t1 = actualT;
          } else {
            if (distance1 < closestDistance) {
              closestKnot1 = i;
              closestT = t1;
              closestDistance = distance1;
            }

            t0 = actualT;
          }
        }
      }

      if (closestKnot1 >= 0) {
        index = closestKnot1;
        t = closestT;
      } else {
        index = -1;
        t = 0.0f;
      }
    }

    /// <summary>
    /// Finds the y value on the curve for given x. Returns false if x lies outside the curve.
    /// </summary>
    public static bool CalculateGetY(List<Vector2> input, float x, out float result, float epsilon) {
      if (input.Count < 2) {
        result = 0.0f;
        return false;
      }

      int rangeMin = 0;
      var valueMin = input[rangeMin].x;

      var rangeMax = input.Count - 1;
      var valueMax = input[rangeMax].x;

      if (x < valueMin || x > valueMax) {
        result = 0.0f;
        return false;
      }

      while (rangeMax - rangeMin > 1) {
        // Assumes x values increase along the list. The loop keeps input[rangeMin].x <= x <=
        // input[rangeMax].x.
        var mid = (int) ((rangeMax + rangeMin) * 0.5f);

        if (mid == rangeMin || mid == rangeMax) {
          break;
        }

        var valueAt = input[mid].x;

        if (x < valueAt) {
          rangeMax = mid;
          valueMax = valueAt;
        } else {
          rangeMin = mid;
          valueMin = valueAt;
        }
      }

      var b = 0.0f;
      var d = 1.0f;

      result = 0.0f;

      var xl = valueMin;
      var xr = valueMax;

      // The starting parameter is a linear guess from x. It is then bisected on the curve
      // parameter.
      var f = (x - xl) / (xr - xl);

      for (int j = 0; j < 8; ++j) {
        var p = GetValueOnCurve(input, rangeMin, f);

        if (x < p.x) {
          d = f;
          xr = p.x;
        } else {
          b = f;
          xl = p.x;
        }

        result = p.y;

        // Stops once the curve's x is within epsilon of x. After 8 halvings the last y is returned
        // either way.
        if (Mathf.Abs(p.x - x) < epsilon) {
          return true;
        }

        f = (b + d) * 0.5f;
      }

      return true;
    }

    /// <summary>
    /// Returns index of the curve point closest to given point within maxDistance, or -1 if none.
    /// </summary>
    public static int FindClosestIndex(Vector2 point, List<Vector2> curve, float maxDistance = float.MaxValue) {
      var closestKnot = -1;
      // The comparison is strict, so a knot exactly at maxDistance is excluded, and ties keep the
      // lower index.
      var distance = maxDistance;

      for (var i = 0; i < curve.Count; ++i) {
        var d2 = Vector2.Distance(point, curve[i]);

        if (d2 < distance) {
          closestKnot = i;
          distance = d2;
        }
      }

      return closestKnot;
    }

    /// <summary>
    /// Returns a point on the cubic Bezier curve p0, c0, c1, p1 at t in [0, 1].
    /// </summary>
    public static Vector2 GetPointOnCurve(Vector2 p0, Vector2 c0, Vector2 c1, Vector2 p1, float t) {
      // Bernstein weights. For example, t=0.5 gives 1/8, 3/8, 3/8 and 1/8.
      var a0 = 1.0f - t;
      var a1 = a0 * a0;
      var a2 = a1 * a0;

      var b0 = t * t;
      var b1 = b0 * t;

      return (a2 * p0) + (3 * a1 * t * c0) + (3 * a0 * b0 * c1) + (b1 * p1);
    }
  }
}
