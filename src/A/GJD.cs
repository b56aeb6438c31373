/*
 * Holds UI data and two local sign sprites. VD returns the sprite for a LocalSignType, or logs an
 * error and returns null for any other value.
 */
using UnityEngine;

namespace A {
  public sealed class GJD : MonoBehaviour {
    [Header ("UI")]
    public string          I;
    public Sprite          Z;
    [Renamable]
    public Color           FD;

    [Header ("Local Signs")]
    public Sprite          DD;
    public Sprite          ND;

    public Sprite VD (LocalSignType a) {
      switch (a) {
        case LocalSignType.I:
          return DD;
        case LocalSignType.Z:
          return ND;
        default:
          Debug.LogError ("Unknown sign type!");
          return null;
      }
    }
  }
}
