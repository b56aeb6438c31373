/*
 * Draws one quad whose texture coordinates rotate and pulse over time. Update marks the vertices
 * dirty every frame, so OnPopulateMesh rebuilds the quad from TimeProvider time. TransformUv
 * applies the scale, offset, zoom and rotation to each corner. A random phase in timeOffset keeps
 * instances out of step unless useZeroOffset is set.
 */
namespace A
{
  using System;
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;
  using Random = UnityEngine.Random;

  public sealed class RCD : Graphic
  {
    public Sprite texture;
    public Vector2 textureScale;
    public Vector2 textureOffset;
    public float distortionSpeed;
    public float distortion;
    public float rotationSpeed;
    public bool useZeroOffset;

    /// <summary>
    /// Shared by every instance and overwritten on each rebuild.
    /// </summary>
    private static readonly UIVertex[] _vertices =
    {
      UIVertex.simpleVert,
      UIVertex.simpleVert,
      UIVertex.simpleVert,
      UIVertex.simpleVert
    };

    private float timeOffset;

    protected override void Awake()
    {
      this.useLegacyMeshGeneration = false;

      // 6.28 is about 2π, one full cycle of the sine and cosine below.
      this.timeOffset = this.useZeroOffset ? 0 : Random.Range(0, 6.28f);
    }

    [UsedImplicitly]
    private void Update()
    {
      this.SetVerticesDirty();
    }

    public override Texture mainTexture
    {
      get { return this.texture == null ? s_WhiteTexture : this.texture.texture; }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
      var rect = this.GetPixelAdjustedRect();
      var currentTime = TimeProvider.Instance.TimeSec;

      // Zoom pulses around 0.75, so distortion 0.25 swings it between 0.5 and 1. Values below 1
      // sample a smaller area, which makes the texture look larger.
      var dist = (float)(0.75 + this.distortion * Math.Sin(currentTime * this.distortionSpeed + this.timeOffset));
      var cos = (float)Math.Cos(currentTime * this.rotationSpeed + this.timeOffset);
      var sin = (float)Math.Sin(currentTime * this.rotationSpeed + this.timeOffset);

      _vertices[0].position = new Vector3(rect.xMin, rect.yMin);
      _vertices[1].position = new Vector3(rect.xMin, rect.yMax);
      _vertices[2].position = new Vector3(rect.xMax, rect.yMax);
      _vertices[3].position = new Vector3(rect.xMax, rect.yMin);

      _vertices[0].color = this.color;
      _vertices[1].color = this.color;
      _vertices[2].color = this.color;
      _vertices[3].color = this.color;

      _vertices[0].uv0 = this.TransformUv(new Vector2(0, 0), dist, sin, cos);
      _vertices[1].uv0 = this.TransformUv(new Vector2(0, 1), dist, sin, cos);
      _vertices[2].uv0 = this.TransformUv(new Vector2(1, 1), dist, sin, cos);
      _vertices[3].uv0 = this.TransformUv(new Vector2(1, 0), dist, sin, cos);

      _vertices[0].uv1 = new Vector2(0f, 0f);
      _vertices[1].uv1 = new Vector2(0f, 1f);
      _vertices[2].uv1 = new Vector2(1f, 1f);
      _vertices[3].uv1 = new Vector2(1f, 0f);

      vh.Clear();
      vh.AddUIVertexQuad(_vertices);
    }

    private Vector2 TransformUv(Vector2 uv0, float dist, float sin, float cos)
    {
      var n1 = new Vector2(uv0.x * this.textureScale.x, uv0.y * this.textureScale.y) + this.textureOffset;
      n1 = n1 * 2 - Vector2.one;
      n1 *= dist;
      // Rotates about the centre in the -1..1 range and maps back to 0..1. At a quarter turn (cos
      // 0, sin 1), with unit scale, no offset and zoom 1, corner (0,0) maps to (1,0).
      var n2 = new Vector2(cos * n1.x - sin * n1.y + 1, sin * n1.x + cos * n1.y + 1) * 0.5f;

      return n2;
    }
  }
}
