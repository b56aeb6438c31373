/*
 * Exposes a single Unity RectTransform through its Transform property.
 */
using UnityEngine;

namespace A {
  public interface MYA {
    RectTransform Transform {
      get;
    }
  }
}
