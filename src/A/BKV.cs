/*
 * Sets up a terrain boost zone by configuring the AreaEffector2D and MeshRenderer on the same
 * object. Bodies are pushed up and to the right, and _Level controls both the horizontal push and
 * the shader's scroll speed. Nothing is applied until Initiate is called.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  /// <summary>
  /// Boost effect to map terrain.
  /// </summary>
  /// <remarks>
  /// Must be attached to a gameobject with an AreaEffector2D and a MeshRenderer.
  /// </remarks>
  public sealed class BKV : MonoBehaviour {
    #region Public Fields

    [UsedImplicitly] public float _Level = STRENGTH_DEFAULT;

    #endregion

    #region Public Methods

    public void Initiate() {
      _Effector = GetComponent<AreaEffector2D>();
      // The push direction combines a fixed upward part of 20 with a rightward part of _Level,
      // measured against Vector2.right; with the default level of 5 that vector is (5, 20).
      _Effector.forceAngle = DNN.YV(Vector2.right, Vector2.up * FORCE_VERTICAL + Vector2.right * _Level);
      // Magnitude is the plain sum of the two parts (5 + 20 = 25), not the length of the vector
      // above.
      _Effector.forceMagnitude = FORCE_VERTICAL + _Level;
      _Effector.drag = DRAG;
      _Effector.angularDrag = 0.5f;
      _Effector.useGlobalAngle = true;
      // Negated and normalised by STRENGTH_MAX, so the default level of 5 gives -0.333 and level
      // 15 gives -1.
      GetComponent<MeshRenderer>().material.SetFloat("_Speed", -_Level / STRENGTH_MAX);
    }

    #endregion

    #region Private Methods
    #endregion

    #region Private Fields

    const float STRENGTH_DEFAULT = 5f;
    const float STRENGTH_MAX = 15f;
    const float FORCE_VERTICAL = 20f;
    const float DRAG = 0.5f;

    AreaEffector2D _Effector;
    BoxCollider2D _Blocker;
    #endregion
  }
}
