/*
 * Runs one race level. Construct finds the scene objects and builds the level through EKV.Build,
 * picks a background colour from the layers and spawns the first player. Update advances a game
 * clock shared with shaders, and FixedUpdate calls Finish once the player passes the finish X.
 * KillPlayer and Respawn replace the player object at the stored start position. Construct must
 * run before Update or FixedUpdate rely on _Player and _Camera, and Init resets the clock.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A {
  public sealed class JMV : MonoBehaviour {
    #region Public Methods

    /// <summary>
    /// Set up the race level game.
    /// </summary>
    public void Construct() {
      _Camera = FindObjectOfType<XMV>();
      _TutorialJumped = false;
      _GameState = GNN.BV<ELV>();
      _SoundPlayer = GNN.BV<LDV>();
      // The Respawn-tagged object only supplies a position and is destroyed once that position is
      // read, so a second Construct would find no such object.
      GameObject start = GameObject.FindWithTag("Respawn");
      _LevelStartPosition = start.transform.position;
      Destroy( start );
      Camera camera = _Camera.gameObject.GetComponent<Camera>();
      EKV level_headway = FindObjectOfType<EKV>();
      // The finish X is read before Build runs, so it reflects the scene as loaded.
      Transform level_finish = GameObject.FindWithTag("Finish").transform;
      _FinishPositionX = level_finish.position.x;
      level_headway.Build( camera, FindObjectOfType<XKV>() );

      HKV[] layers = FindObjectsOfType<HKV>();

      // Keeps the colour with the lowest grayscale among all layers' Color1 and Color2. With
      // layers at 0.8 and 0.3 the result is the 0.3 colour, and with no layers it stays white.
      _BackgroundColor = Color.white;
      for (int i = 0; i < layers.Length; i++) {
        HKV.LayerDescriptor desc = layers[i]._Descriptor;
        if (_BackgroundColor.grayscale > desc.Color1.grayscale) {
          _BackgroundColor = desc.Color1;
        }
        if (_BackgroundColor.grayscale > desc.Color2.grayscale) {
          _BackgroundColor = desc.Color2;
        }
      }

      // The player is spawned before the camera calls and before the camera is enabled.
      RespawnPlayer();
      _Camera.SV();
      camera.enabled = true;
    }


    public void Init() {
      _Time = 0;
      _Camera.XV();
    }

    [UsedImplicitly]
    void Update() {
      _Time += Time.deltaTime;
      // Shaders read the clock as _GameTime, and Init sets it back to 0.
      Shader.SetGlobalFloat("_GameTime", _Time);
      if (!_TutorialJumped && _Player != null) {
        // The first time the player crosses x = 0, later respawns move to x = 0 instead of the
        // original start X; the flag keeps this and the analytics event to a single occurrence.
        if (_Player.transform.position.x > 0) {
          _LevelStartPosition.x = 0;
          _TutorialJumped = true;
          NLV.VV(NLV.Category.Beginning, "Tutorial First Jump");
        }
      }
    }

    [UsedImplicitly]
    void FixedUpdate() {
      if (_Player != null) {
        // _IsFinishing is never cleared, so Finish is triggered at most once per instance.
        if (_Player.transform.position.x >= _FinishPositionX && !_IsFinishing) {
          Finish();
        }
      }
    }


    void RespawnPlayer() {
      GameObject start = (GameObject)Instantiate(_PlayerPrefab, _LevelStartPosition, Quaternion.identity);
      _Player = start.GetComponent<CKV>();

      // The new player is given the darkest layer colour chosen in Construct.
      _GameState.PV.UA();
      _Player.DA(_BackgroundColor, _GameState.PV.CA);
      _Player.HV = true;
      // The camera is pointed at each new player transform, because the previous player object is
      // destroyed.
      _Camera.I = _Player.transform;
    }

    /// <summary>
    /// Remove player
    /// Spawn death particle
    /// </summary>
    public void KillPlayer() {
      // The particle is created from the old player's position, so it must come before Destroy.
      XUV particle = (XUV)Instantiate(_DeathParticlePrefab, _Player.transform.position, Quaternion.identity) as XUV;
      particle.Z();
      _Camera.OV(1f);
      Destroy(_Player.gameObject);
      RespawnPlayer();
    }


    public void Finish() {
      _IsFinishing = true;
      _Camera.MV();
      _SoundPlayer.MV( SoundType.FinishRace, null);
      KNN.I(this, 1.5f, _FinishTutorial);
    }
    
    

    public void Respawn() {
      KillPlayer();
    }

    void _FinishTutorial() {
      _GameState.QV.EH();
    }

    #endregion

    #region Private Fields

    ELV _GameState;
    LDV _SoundPlayer;

    Vector2 _LevelStartPosition;
    CKV _Player;

    /// <summary>
    /// Prefab for the player ball.
    /// </summary>
    public GameObject _PlayerPrefab;

    /// <summary>
    /// Prefab for the player ball's death particle effect.
    /// </summary>
    public XUV _DeathParticlePrefab;
    float _Time;
    XMV _Camera;
    Color _BackgroundColor;
    bool _TutorialJumped = false;
    bool _IsFinishing = false;

    float _FinishPositionX;

    #endregion
  }
}
