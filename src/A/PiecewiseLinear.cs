using System;
using UnityEngine;

namespace A {
  /// <summary>
  /// Piece-wise linear function where x values are integers.
  /// </summary>
  public sealed class PiecewiseLinear {
    /// <summary>
    /// Knot x values. Evaluate finds them with a binary search, so they must be in increasing
    /// order.
    /// </summary>
    private readonly int[] points;
    private readonly int[] values;
    private readonly int normalization;
    private readonly int[] slopes;

    /// <param name="points">Must contain increasing values.</param>
    /// <param name="values">Must have the same length as points.</param>
    /// <param name="normalization">Normalizer for values on curve between knots.</param>
    public PiecewiseLinear(int[] points, int[] values, int normalization = 10000) {
      this.points = points;
      this.values = values;
      this.normalization = normalization;

      if (points.Length < 2) {
        throw new ArgumentException("Too few points");
      }

      if (values.Length != points.Length) {
        throw new ArgumentException("values.Length != points.Length");
      }

      int slopeCount = points.Length - 1;

      slopes = new int[slopeCount];

      for (int i = 0; i < slopeCount; i++) {
        // Each slope is stored multiplied by normalization so that integer division keeps the
        // fractional part. For example, points {0,10}, values {0,5} and normalization 10000 give a
        // slope of 5000, and Evaluate(4) = 5000*4/10000 = 2.
        slopes[i] = ((values[i + 1] - values[i]) * normalization) / (points[i + 1] - points[i]);
      }
    }

    /// <summary>
    /// Returns transformed value.
    /// </summary>
    public int Evaluate(int x) {
      int idx = Array.BinarySearch(points, x);

      if (idx >= 0) {
        return values[idx];
      }

      // ~idx is the insertion index. Clamping it to [1, slopes.Length] makes x values below the
      // first knot or above the last one extrapolate along the first or last segment.
      return Evaluate(x, Mathf.Clamp(~idx, 1, slopes.Length));
    }

    private int Evaluate(int x, int i) {
      return values[i - 1] + (slopes[i - 1] * (x - points[i - 1]) / normalization);
    }
  }
}
