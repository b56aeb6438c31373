/*
 * Declares an empty internal MonoBehaviour with no fields or methods.
 */
using UnityEngine;

namespace A {
  internal sealed class FKV : MonoBehaviour {
  }
}
