/*
 * Graphic that draws its sprite as one quad over the pixel-adjusted rect, with UVs taken from
 * NLF.AA(sprite).AA. Without a sprite it uses the base Graphic mesh and texture.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class PGA : Graphic
  {
    [UsedImplicitly]
    [SerializeField]
    private Sprite I;

    public Sprite Z
    {
      get { return I; }
      set
      {
        I = value;
        SetAllDirty();
      }
    }

    public override Texture mainTexture
    {
      get
      {
        return
          I != null
            ? I.texture
            : base.mainTexture;
      }
    }

    protected override void Awake()
    {
      base.Awake();
      useLegacyMeshGeneration = false;
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
      if (I == null)
      {
        base.OnPopulateMesh(vh);
        return;
      }

      var r = GetPixelAdjustedRect();
      var v = NLF.AA(I).AA;

      vh.Clear();

      // UV entries map as index 3 bottom-left, 2 top-left, 0 top-right and 1 bottom-right; the two
      // triangles share vertices 0 and 2.
      vh.AddVert(new Vector3(r.xMin, r.yMin), color, v[3]);
      vh.AddVert(new Vector3(r.xMin, r.yMax), color, v[2]);
      vh.AddVert(new Vector3(r.xMax, r.yMax), color, v[0]);
      vh.AddVert(new Vector3(r.xMax, r.yMin), color, v[1]);

      vh.AddTriangle(0, 1, 2);
      vh.AddTriangle(2, 3, 0);
    }
  }
}
