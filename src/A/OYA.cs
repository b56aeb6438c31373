using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
  /// <summary>
  /// For showing sprites as UI items
  /// </summary>
  [ExecuteInEditMode]
  public sealed class OYA : MaskableGraphic
  {
    [SerializeField]
    [UsedImplicitlyAttribute]
    private Sprite _sprite;

    /// <summary>
    /// The Sprite to be rendered.
    /// </summary>
    public Sprite I
    {
      get => _sprite;
      set
      {
        _sprite = value;
        UpdateTransform();
        SetAllDirty();
      }
    }

    /// <inheritdoc/>
    public override Texture mainTexture
    {
      get
      {
        Texture result;
        if (_sprite != null)
        {
          result = _sprite.texture;
        }
        else
        {
          result = base.mainTexture;
        }
        return result;
      }
    }

    /// <inheritdoc/>
    protected override void OnPopulateMesh(VertexHelper vh)
    {
      if (_sprite == null)
      {
        base.OnPopulateMesh(vh);
        return;
      }

      vh.Clear();
      var spriteMesh = NLF.AA(_sprite);
      Vector2[] spriteMeshVertices = spriteMesh.KA;
      Vector2[] spriteMeshUvs = spriteMesh.AA;

      int vertCount = spriteMeshVertices.Length;
      for (var i = 0; i < vertCount; i++)
      {
        // Positions are scaled by 100, the same factor UpdateTransform applies to sizeDelta, so
        // the mesh fills the rect. Each vertex takes the graphic's color.
        vh.AddVert(spriteMeshVertices[i] * 100f, color, spriteMeshUvs[i]);
      }

      ushort[] spriteMeshTriangles = spriteMesh.FA;

      int indexCount = spriteMeshTriangles.Length;
      // Indices come in groups of three, one group per triangle.
      for (var i = 0; i < indexCount; i += 3)
      {
        vh.AddTriangle(spriteMeshTriangles[i], spriteMeshTriangles[i + 1], spriteMeshTriangles[i + 2]);
      }
    }

    private void UpdateTransform()
    {
      if (_sprite == null)
      {
        return;
      }

      // Modify pivot.
      Rect rect = _sprite.rect;
      // Dividing the pixel pivot by the rect size gives a 0–1 pivot; for example, pivot (32, 16)
      // in a 64×64 rect becomes (0.5, 0.25).
      rectTransform.pivot = Vector2.Scale(_sprite.pivot, new Vector2(1f / rect.width, 1f / rect.height));

      rectTransform.sizeDelta = _sprite.bounds.size * 100f;
      rectTransform.anchorMin = Vector2.one * 0.5f;
      rectTransform.anchorMax = Vector2.one * 0.5f;
    }

    /// <inheritdoc/>
    protected override void Awake()
    {
      base.Awake();
      useLegacyMeshGeneration = false;
    }

    /// <inheritdoc/>
    protected override void OnEnable()
    {
      UpdateTransform();
      base.OnEnable();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }

    /// <inheritdoc/>
    protected override void OnTransformParentChanged()
    {
      base.OnTransformParentChanged();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }

    /// <inheritdoc/>
    protected override void OnCanvasHierarchyChanged()
    {
      base.OnCanvasHierarchyChanged();
      GraphicRegistry.UnregisterGraphicForCanvas(canvas, this);
    }
  }
}
