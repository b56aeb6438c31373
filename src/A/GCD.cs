/*
 * Draws a UI shape as a custom mesh. A triangle has its apex at the top centre of the rect, and
 * its base juts past both sides by WidthUp times the width. Below it, a rectangle runs from that
 * base line down to the bottom edge, and its bottom vertices take alpha scaled by Height, so it
 * fades downward.
 */
namespace A
{
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class GCD : Graphic
  {
    [Range(0, 1)]
    public float Height = 0.2f;

    [Range(0, 1)]
    public float HeightUp = 0.2f;

    [Range(0, 1)]
    public float WidthUp = 0.2f;

    protected override void Awake()
    {
      this.useLegacyMeshGeneration = false;
      base.Awake();
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
      var rect = this.GetPixelAdjustedRect();
      vh.Clear();

      var width = rect.xMax - rect.xMin;
      var height = rect.yMax - rect.yMin;

      var color32 = this.color;
      color32.a = this.color.a * this.Height;

      // Example: a 100×200 rect at the origin with both fractions at 0.2 puts the base line at y
      // 160 and the triangle's base from x -20 to 120.
      vh.AddVert(new Vector3(rect.xMin + width / 2, rect.yMax), this.color, Vector2.zero);
      vh.AddVert(new Vector3(rect.xMin - width * this.WidthUp, rect.yMin + height * (1 - this.HeightUp)), this.color, Vector2.zero);
      vh.AddVert(new Vector3(rect.xMax + width * this.WidthUp, rect.yMin + height * (1 - this.HeightUp)), this.color, Vector2.zero);

      vh.AddVert(new Vector3(rect.xMin, rect.yMin + height * (1 - this.HeightUp)), this.color, Vector2.zero);
      vh.AddVert(new Vector3(rect.xMax, rect.yMin + height * (1 - this.HeightUp)), this.color, Vector2.zero);

      vh.AddVert(new Vector3(rect.xMin, rect.yMin), color32, Vector2.zero);
      vh.AddVert(new Vector3(rect.xMax, rect.yMin), color32, Vector2.zero);

      vh.AddTriangle(0, 1, 2);
      vh.AddTriangle(3, 4, 5);
      vh.AddTriangle(4, 5, 6);
    }
  }
}
