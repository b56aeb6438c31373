/*
 * Exposes one read-write Unity TextAnchor property, TF.
 */
using UnityEngine;

namespace A {
  public interface UDF {
    TextAnchor TF {
      get;
      set;
    }
  }
}
