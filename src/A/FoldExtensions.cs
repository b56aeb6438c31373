using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  /// <summary>
  /// Aggregate operations.
  /// </summary>
  public sealed class FoldExtensions {
    /// <summary>
    /// Copies up to given amount of elements from the begining of enumerations.
    /// </summary>
    /// <param name="enumerator">Enumeration source.</param>
    /// <param name="limit">Number of elements to copy.</param>
    public static List<T> Take<T>(List<T>.Enumerator enumerator, int limit) {
      // limit must not be negative, because a List created with a negative capacity throws.
      var result = new List<T>(limit);

      // The enumerator is a struct passed by value, so the caller's copy is not advanced.
      for (; enumerator.MoveNext() && limit > 0; --limit) {
        result.Add(enumerator.Current);
      }

      return result;
    }

    public static string FormatToString<T>(IEnumerable<T> items) {
      var sb = new System.Text.StringBuilder();
      sb.Append('[');

      foreach (var value in items) {
        // A comma goes only before the second and later items, so empty input gives "[]".
        if (sb.Length > 1) sb.Append(',');
        sb.Append(value);
      }

      sb.Append(']');

      return sb.ToString();
    }
  }
}
