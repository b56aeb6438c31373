using JetBrains.Annotations;
using UnityEngine;

namespace A {
  /// <summary>
  /// Caches the world-space outline of a polygon collider
  /// and finds the closest point on it.
  /// </summary>
  public sealed class NKV : MonoBehaviour {
    #region Public Fields

    public Vector2[] _ClosestPoints;

    #endregion

    #region Public Methods

    [UsedImplicitly]
    void Awake() {
      // Points are cached in world space at startup; RecalculateClosestPoints must be run again
      // after the object moves.
      RecalculateClosestPoints();
    }


    /// <summary>
    /// Find the closest contact point on the dynamic terrain
    /// with its current configuration.
    /// </summary>
    public Vector2 FindClosestPoint( Vector2 position ) {
      // Returns a vertex of the outline, not a point on its edges; with an empty array, as happens
      // without a PolygonCollider2D, this throws.
      Vector2 closest = _ClosestPoints[0];
      float closestSqrDistance = Vector2.SqrMagnitude( position - closest );

      for (int i = 1; i < _ClosestPoints.Length; i++) {
        Vector2 point = _ClosestPoints[i];
        float sqrDistance = Vector2.SqrMagnitude( position - point );

        if (sqrDistance < closestSqrDistance) {
          closest = point;
          closestSqrDistance = sqrDistance;
        }
      }

      return closest;
    }


    public void RecalculateClosestPoints() {
      PolygonCollider2D poly = GetComponent<PolygonCollider2D>();

      if (poly == null) {
        _ClosestPoints = new Vector2[0];
        return;
      }

      // Cache in advance the location of the colliding path
      // and remap its coordinates to world coordinates.
      Vector2[] paths = poly.GetPath( 0 );

      _ClosestPoints = new Vector2[paths.Length];

      for (int i = 0; i < paths.Length; i++) {
        _ClosestPoints[i] = transform.TransformPoint( paths[i] );
      }
    }
    #endregion

    #region Private Methods

    #endregion
  }
}
