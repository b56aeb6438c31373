/*
 * AKV only holds light settings, which HKV.Init reads to fill the clipping source's material and
 * the layer shader's light parameters. IKV, every LateUpdate, shows or hides the clipping source
 * according to HMV.TV. When HMV.WV is also set, it renders _FlatCamera with _Shader through a
 * projection centred on the clipping source.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  public sealed class AKV : MonoBehaviour {
    #region Public Fields

    public Texture _Image;
    public float _Intensity;
    public Color _LightColor;
    public Color _HaloColor;

    [Range( 0, 2 )]
    public float _Brightness = 1;

    /// <summary>
    /// HKV.Init squares this value before remapping it.
    /// </summary>
    [Range( 0, 1 )]
    public float _Strength = 0.5f;

    [Range( 0, 1 )]
    public float _HitSpot = 0.2f;

    #endregion

    #region Private Fields

    #endregion
  }


  /// <summary>
  /// Render a 2nd background clipped to a small area.
  /// </summary>
  [ExecuteInEditMode]
  public sealed class IKV : MonoBehaviour {
    #region Public Fields

    public Camera _BackgroundCamera;
    public Camera _FlatCamera;
    public Transform _ClippingSource;
    public Shader _Shader;
    public float _ClippingFactor;

    #endregion

    #region Public Methods

    [UsedImplicitly]
    void LateUpdate() {
      if (!HMV.TV) {
        _ClippingSource.gameObject.SetActive(false);
        return;
      }
      _ClippingSource.gameObject.SetActive(true);
      if (!HMV.WV) {
        return;
      }
      // Converts viewport coordinates (0..1) to the -1..1 range centred on the screen, so a source
      // at viewport (0.75, 0.5) gives (0.5, 0).
      Vector3 clipping_center = ( _BackgroundCamera.WorldToViewportPoint(_ClippingSource.position) - new Vector3(0.5f, 0.5f, 0) ) * 2;
      // Shifts clip space so the source lands at the centre, then scales x and y by
      // _ClippingFactor to zoom around it.
      Matrix4x4 matrix = Matrix4x4.Scale(new Vector3(_ClippingFactor, _ClippingFactor, 1)) * Matrix4x4.TRS(new Vector3(-clipping_center.x, -clipping_center.y, 0), Quaternion.identity, Vector3.one);
      _FlatCamera.projectionMatrix = matrix * _BackgroundCamera.projectionMatrix;
      _FlatCamera.RenderWithShader(_Shader, string.Empty);
    }

    #endregion
  }
}
