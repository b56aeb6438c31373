/*
 * Json list helpers: DeserializeList refills a collection from a list node, and ToList builds a
 * list node from a sequence with a per-item serializer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A {
  /// <summary>
  /// Serialization utilities.
  /// </summary>
  public static class SerializationExtensions {
    public static void DeserializeList<T>(this Json self, ICollection<T> field, Func<Json, T> constructor) {
      // A null node leaves the collection untouched; otherwise the collection is cleared first.
      if (self.JsonType == Json.Type.Null) {
        return;
      }

      field.Clear();

      foreach (var entry in self.List) {
        try {
          var item = constructor(entry);
          field.Add(item);
        } catch (ArgumentException ex) {
          Debug.LogException(new Exception("Failed to deserialize " + entry + " to " + typeof(T), ex));
        }
      }
    }

    public static Json ToList<TValue>(this IEnumerable<TValue> list, Func<TValue, Json> serializer) {
      var json = new Json(Json.Type.List);

      foreach (var item in list) {
        json.AddToList(serializer(item));
      }

      return json;
    }
  }
}
