using System.Linq;
using UnityEngine;

namespace A {
  /// <summary>
  /// Ajust itself in the stack in order to reduce total children count,
  /// allowing to render an infinite number of layers at once.
  /// </summary>
  public sealed class YKV : MonoBehaviour {
    #region Public Fields

    /// <summary>
    /// Horizontal padding in the infinite stack.
    /// </summary>
    public float Padding;

    /// <summary>
    /// Object-space randomization of the position.
    /// </summary>
    public Vector3 Randomize;

    /// <summary>
    /// Object-space randomization of the euler angle.
    /// </summary>
    public Vector3 RandomizeAngle;

    #endregion

    #region Private Fields
    #endregion

    #region Public Methods

    /// <summary>
    /// Is the instance a master?
    /// </summary>
    public bool IsMaster {
      get {
        // An item without positive padding is never copied, and its copies are kept when a lap
        // layer is cloned.
        return (Padding <= 0);
      }
    }


    /// <summary>
    /// Places copy number count at count * Padding from this item, with a random offset of up to
    /// Randomize on each axis.
    /// </summary>
    public void Grow(int count) {
      GameObject clone = Instantiate<GameObject>(gameObject);
      clone.transform.parent = transform.parent;
      clone.transform.localPosition = (transform.localPosition + new Vector3(count * Padding, 0, 0) + Vector3.Scale( Random.insideUnitSphere, Randomize ));

      if (RandomizeAngle != Vector3.zero) {
        // The angle is set, not added, so copies lose the template's own rotation when randomized.
        clone.transform.localEulerAngles = Vector3.Scale( Random.insideUnitSphere, RandomizeAngle);
      }
      clone.name = name + " (" + count + ")";
    }



    #endregion

    #region Private Methods
    #endregion
  }


  /// <summary>
  /// Holds important points on the level.
  /// </summary>
  public sealed class PKV : MonoBehaviour {
    #region Public Fields

    /// <summary>
    /// Position of the player after respawn.
    /// </summary>
    public KKV _Respawn;

    /// <summary>
    /// Position where the level ends.
    /// </summary>
    public KKV _Finish;

    /// <summary>
    /// Collectible star of the lap.
    /// </summary>
    public SMV _Star;

    #endregion
  }

  /// <summary>
  /// Makes an environment bigger by allowing you to render the map more than one time.
  /// </summary>
  [ExecuteInEditMode]
  public sealed class EKV : MonoBehaviour {
    #region Public Fields

    /// <summary>
    /// Number of laps to do in order to achieve a win.
    /// </summary>
    [Range( 1, 9 )]
    public int LapCount = 1;

    /// <summary>
    /// Solid color of the finish line.
    /// </summary>
    public Color _LineColor1 = new Color32(181, 232, 247, 255);

    /// <summary>
    /// Countered color of the finish line.
    /// </summary>
    public Color _LineColor2 = new Color32(47, 119, 136, 255);

    #endregion

    #region Public Methods

    /// <summary>
    /// Level configuration on Unity side.
    /// </summary>
    public static GXV ConfigurationInstance {
      get {
        if (_Configuration == null) {
          // Loaded from Resources once and then cached for every instance.
          _Configuration = Resources.Load<GXV>(RESOURCE_NAME_CONFIGURATION);
        }
        return _Configuration;
      }
    }


    /// <summary>
    /// Position where the player should start at the start of the game.
    /// </summary>
    public Vector2 StartPosition {
      get {
        return _StartPosition;
      }
      private set {
        _StartPosition = value;
      }
    }


    /// <summary>
    /// Distance between two laps.
    /// </summary>
    public float LapDistance {
      get {
        return _LapDistance;
      }
      private set {
        _LapDistance = value;
      }
    }


    /// <summary>
    /// Horizontal position of the finish line.
    /// </summary>
    public float FinishX {
      get {
        return _FinishX;
      }
      private set {
        _FinishX = value;
      }
    }


    /// <summary>
    /// Full bounding box of the original game object.
    /// </summary>
    public Bounds FullBounds {
      get {
        // Computed on first use and never refreshed, so later changes to the children are not
        // reflected.
        return _FullBounds ?? ( _FullBounds = CalculateBoundingBox( transform ) ) ?? new Bounds();
      }
    }


    /// <summary>
    /// Returns empty bounds at the origin when there are no renderers.
    /// </summary>
    static Bounds CalculateBoundingBox( Transform transform ) {
      Renderer[] renderers = transform.GetComponentsInChildren<Renderer>();

      if (renderers.Length == 0) {
        return new Bounds();
      }

      Bounds result = renderers[0].bounds;
      for (int i = 1; i < renderers.Length; i++) {
        result.Encapsulate( renderers[i].bounds );
      }

      return result;
    }


    /// <summary>
    /// Build the laps of the level and initialise its layers and signs.
    /// </summary>
    /// <param name="camera"></param>
    /// <param name="skin"></param>
    public void Build( Camera camera, XKV skin ) {
      // Without _Points no laps are built; layers and signs are still initialized.
      if (_Points != null) {
        Vector2 lapDelta = ( _Points._Finish.transform.position - _Points._Respawn.transform.position );
        LapDistance = lapDelta.x;

        // Lift the 1st item so the finish line is aligned with other layers' finish lines.
        transform.Translate( 0, -lapDelta.y * ( LapCount - 1 ) / 2, 0 );

        // Outlines are recalculated after the shift so their cached world points match.
        foreach (NKV outline in _Points.GetComponentsInChildren<NKV>()) {
          outline.RecalculateClosestPoints();
        }

        Vector3 contactPoint = _Points._Respawn.transform.position;
        // Start position is taken before the lap copies are created.
        _CalculateStartPosition( contactPoint );

        HKV[] freeLayers = FindObjectsOfType<HKV>();

        // Only foreground layers are repeated for every lap.
        HKV[] repeatedLayers = freeLayers.Where( _IsFreeLayer ).ToArray();
        _GrowLaps( _Points.transform.position, lapDelta, repeatedLayers, camera );
      }

      // Unconditionally rebuild all the layers.
      foreach (HKV layer in FindObjectsOfType<HKV>()) {
        layer.Init( this, camera );
      }

      foreach (RKV sign in FindObjectsOfType<RKV>()) {
        sign.Init( skin );
      }
    }


    void _GrowLaps( Vector2 start, Vector2 delta, HKV[] layers, Camera camera ) {
      // The first lap already exists in the scene, so copies start at index 1.
      for (int i = 1; i < LapCount; i++) {
        Vector2 next_position = start + delta * i;

        PKV lap = (PKV)Instantiate( _Points, next_position, Quaternion.identity );
        lap.transform.parent = transform;

        foreach (HKV layer in layers) {
          // Clone the layer without its stacked copies.
          HKV instance = Instantiate( layer );
          // Stacked copies are removed from the clone; only the original layer is grown later, so
          // each item is not repeated twice.
          YKV[] thingies = instance.GetComponentsInChildren<YKV>();
          foreach (YKV thingy in thingies) {
            if (!thingy.IsMaster) {
              Destroy( thingy.gameObject );
            }
          }

          // Move the clone layer to its lap.
          instance.transform.position = layer.transform.position;
          instance.transform.Translate( LapDistance * i, 0, 0 );
          instance.transform.parent = layer.transform.parent;
          instance.name = layer.name + " (Lap " + i + ")";
        }
        _SetPointName( lap, i );
      }


      // Instantiate repeatable items.
      foreach (HKV layer in layers) {
        YKV[] items = layer.GetComponentsInChildren<YKV>();
        foreach (YKV item in items) {
          if (item.IsMaster) {
            continue;
          }

          // Enough copies cover every lap: distance 100, 3 laps and padding 10 give 30, so 29 more
          // are grown.
          int growFactor = Mathf.RoundToInt( LapDistance * LapCount / item.Padding );
          for (int i = 1; i < growFactor; i++) {
            item.Grow( i );
          }
        }
      }

      // Finally rename the 1st lap.
      _SetPointName( _Points, 0 );
    }


    void _SetPointName( PKV lap, int lapIndex ) {
      lap.name = "Lap " + lapIndex;
      lap._Respawn.PV();
      if (lapIndex == 0) {
        // Only the first lap's respawn point receives this extra call.
        lap._Respawn.EV();
      }
      // Only the final lap keeps its finish marker; the others are destroyed, and FinishX is set
      // only here.
      if (lapIndex == LapCount - 1) {
        FinishX = lap._Finish.transform.position.x;
        lap._Finish.PV();
        lap._Finish.RV( _LineColor1, _LineColor2 );
      } else {
        Destroy( lap._Finish.gameObject );
      }
      if (lap._Star != null) {
        _Stars.Add( lap._Star );
      }
    }


    void _CalculateStartPosition( Vector3 origin ) {
      // Now descend to press our guy on the ground.
      var hit = Physics2D.Raycast( (Vector2)origin, Vector2.down, 100, LayerMask.GetMask( "Platform" ) );
      if (hit.collider == null) {
        // The level cannot start without ground beneath the respawn point.
        throw new System.Exception( "Failed to find starting position below " + _Points._Respawn.transform.position );
      }
      StartPosition = hit.point + Vector2.up;
    }

    /// <summary>
    /// Remove all collectible stars.
    /// </summary>
    public void Destruct() {
      _RemoveAllCollectibles();
    }


    /// <summary>
    /// Set collectible stars visibility.
    /// </summary>
    public void SetCollectibleVisibility( ZMV layer, bool visible ) {
      if (visible) {
        foreach (SMV star in _Stars) {
          star.VV( layer );
        }
      } else {
        // Hiding destroys the stars; they cannot be shown again afterwards.
        _RemoveAllCollectibles();
      }
    }
    #endregion

    #region Private Methods

    void _RemoveAllCollectibles() {
      foreach (SMV star in _Stars) {
        Destroy( star.gameObject );
      }
      _Stars.Clear();
    }


    static bool _IsFreeLayer( HKV layer ) {
      return layer._Descriptor.ForegroundElement;
    }
    #endregion

    #region Private Fields

    static GXV _Configuration;

    /// <summary>
    /// Resource level name to load configuration file from.
    /// </summary>
    static readonly string RESOURCE_NAME_CONFIGURATION = PFN.BV( "_LevelAssetConfiguration" );

    /// <summary>
    /// Not read here.
    /// </summary>
    public float _Offset;

    /// <summary>
    /// Points of the first lap.
    /// </summary>
    public PKV _Points;

    /// <summary>
    /// Complete bounding box of the level configuration.
    /// </summary>
    Bounds? _FullBounds;

    Vector2 _StartPosition;
    float _LapDistance;
    float _FinishX;

    /// <summary>
    /// List of stars to show
    /// </summary>
    readonly System.Collections.Generic.List<SMV> _Stars = new System.Collections.Generic.List<SMV>();
    #endregion
  }


  /// <summary>
  /// Sign whose sprite follows the current skin.
  /// </summary>
  [ExecuteInEditMode]
  public sealed class RKV : MonoBehaviour {

    #region Public Fields

    /// <summary>
    /// Type of the sign.
    /// </summary>
    public LocalSignType _SignType = LocalSignType.I;

    #endregion

    #region Public Methods

    /// <summary>
    /// Throws if the object has no SpriteRenderer.
    /// </summary>
    public void Init( XKV skin ) {
      GetComponent<SpriteRenderer>().sprite = skin.FV( _SignType );
    }
    #endregion


    #region Private Fields
    #endregion
  }

  /// <summary>
  /// A background or foreground layer whose material gets gradient colors and optional light
  /// settings from its descriptor.
  /// </summary>
  public sealed class HKV : MonoBehaviour {
    #region Public Fields

    public LayerDescriptor _Descriptor;

    #endregion

    #region Public Methods

    public void Init( EKV level, Camera camera ) {
      if (_Descriptor.Sky) {
        // Sky layers keep their local transform and follow the camera.
        transform.SetParent( camera.transform, false );
      }
      if (_Descriptor.Tile != null) {
        // Infinite layer
        Bounds tile_bounds = _Descriptor.Tile.GetComponent<MeshFilter>().sharedMesh.bounds;
        float tileWidth = tile_bounds.size.x;

        Bounds bounds = level.FullBounds;
        float width = transform.lossyScale.x * tileWidth;
        // Tiles cover the level bounds from the floor to the ceiling tile index, so both ends are
        // covered; with width 10 and bounds -15..25, tiles go from -2 to 3.
        int start = Mathf.FloorToInt( bounds.min.x / width );
        int end = Mathf.CeilToInt( bounds.max.x / width );
        for (int x = start; x <= end; x++) {
          // Tiles are rotated half a turn around y and placed in the layer's local space.
          Transform tile = Instantiate( _Descriptor.Tile, Vector3.right * tileWidth * x, Quaternion.Euler( 0, -180, 0 ) ) as Transform;
          tile.gameObject.layer = gameObject.layer;
          tile.SetParent( transform, false );
        }

        // The template tile is removed once copied, but only when it is a child of this layer.
        if (_Descriptor.Tile.parent == transform) {
          DestroyImmediate( _Descriptor.Tile.gameObject );
        }
      }

      // Each layer gets a new material.
      Material material = new Material( _Descriptor.Shader );

      // The colors of another layer can be reused so several layers share one gradient.
      LayerDescriptor color_source = ( _Descriptor.ColorSource == null ) ? _Descriptor : _Descriptor.ColorSource._Descriptor;
      material.SetColor( "_Color1", color_source.Color1 );
      material.SetColor( "_Color2", color_source.Color2 );
      material.SetFloat( "_Top", _Descriptor.Top );
      material.SetFloat( "_Bottom", _Descriptor.Bottom );

      AKV lightSource = GetComponent<AKV>();
      IKV clip = FindObjectOfType<IKV>();
      if (lightSource != null && clip != null) {
        Transform target = clip._ClippingSource;
        Renderer rend = target.GetComponent<Renderer>();
        Material lightSourceMaterial = rend.material;
        lightSourceMaterial.mainTexture = lightSource._Image;
        lightSourceMaterial.SetFloat( "_Intensity", lightSource._Intensity );
        lightSourceMaterial.SetFloat( "_Scale", lightSource._Brightness );

        material.SetColor( "_LightColor", lightSource._LightColor );
        // Strength is squared before mapping to between -0.01 and 0.04, which gives finer control
        // at low values.
        material.SetFloat( "_LightScale", DNN.Z( lightSource._Strength * lightSource._Strength, 0, 1, -0.01f, 0.04f ) );
        material.SetColor( "_HaloColor", lightSource._HaloColor );
        material.SetFloat( "_HaloScale", 1 / DNN.Z( lightSource._HitSpot, 0, 1, 0.02f, 1f ) );
        // The light center is fixed at build time and does not follow later camera movement.
        material.SetVector( "_LightCenter", camera.WorldToViewportPoint( target.position ) );
      }

      foreach (Renderer rend in gameObject.GetComponentsInChildren<Renderer>()) {
        var materials = rend.sharedMaterials;
        // Only the indexed slot is replaced on multi-material renderers, clamped into range; a
        // renderer with one material is replaced entirely.
        if (materials.Length > 1) {
          materials[Mathf.Clamp( _Descriptor.MaterialIndex, 0, materials.Length - 1 )] = material;
          rend.sharedMaterials = materials;
        } else {
          rend.sharedMaterial = material;
        }
      }
    }
    #endregion

    #region Public Classes

    [System.Serializable]
    public struct LayerDescriptor {
      /// <summary>
      /// Attach the layer to the camera.
      /// </summary>
      public bool Sky;


      /// <summary>
      /// Shader to display the layer.
      /// </summary>
      public Shader Shader;


      /// <summary>
      /// Index of the material slot to replace.
      /// </summary>
      public int MaterialIndex;


      /// <summary>
      /// Infinite tile.
      /// </summary>
      public Transform Tile;


      /// <summary>
      /// First gradient color.
      /// </summary>
      public Color Color1;


      /// <summary>
      /// Second gradient color.
      /// </summary>
      public Color Color2;


      /// <summary>
      /// Vertical top of the gradient.
      /// </summary>
      public float Top;


      /// <summary>
      /// Vertical bottom of the gradient.
      /// </summary>
      public float Bottom;


      /// <summary>
      /// Another layer to get the colors from.
      /// </summary>
      public HKV ColorSource;

      /// <summary>
      /// Is the layer neither a sky nor a tiled layer?
      /// </summary>
      public bool ForegroundElement {
        get {
          // Sky and tiled layers are excluded; only the rest are copied for every lap.
          return !Sky && ( Tile == null );
        }
      }
    }
    #endregion
  }

}
