using JetBrains.Annotations;
using UnityEngine;

namespace A {
  /// <summary>
  /// Bumper effect to map terrain.
  /// </summary>
  /// <remarks>
  /// Must be attached to a gameobject with 2D collider and placed above terrain.
  /// </remarks>
  public sealed class VKV : MonoBehaviour {
    #region Public Fields

    /// <summary>
    /// Force throw the player back.
    /// </summary>
    public float Force = 30.0f;

    /// <summary>
    /// Renderer of the cheese.
    /// </summary>
    public Renderer BumberRenderer;

    /// <summary>
    /// Normal texture of the cheese.
    /// </summary>
    public Texture CheeseTile;

    /// <summary>
    /// Pushed texture of the cheese.
    /// </summary>
    public Texture PushedCheeseTile;

    #endregion


    #region Private Methods

    [UsedImplicitly]
    void Start() {
      _SoundPlayer = GNN.BV<LDV>();
    }

    [UsedImplicitly]
    void OnCollisionEnter2D(Collision2D other) {
      // Only collisions on the player's layer trigger the bumper.
      if (other.gameObject.layer == CKV.OF) { // Player
        _SoundPlayer.MV( SoundType.Bumper, null);
        // Apply a force to bring the player back on the track.
        CKV target_character = other.gameObject.GetComponentInParent<CKV>();
        // Pushes opposite to the contact normal, so away from the bumper surface.
        Vector2 force = -other.contacts[0].normal * Force;
        Vector2 current_velocity = target_character.CachedRigidBody.velocity;

        // The extra term adds the incoming speed along the push direction, so a faster hit is
        // cancelled and the player still bounces back with the full Force.
        target_character.CachedRigidBody.AddForce(force + force * Mathf.Max(0, Vector2.Dot(force, -current_velocity)) / force.sqrMagnitude, ForceMode2D.Impulse);
        target_character.GF( 1.55f);
        target_character.QA();
        BumberRenderer.material.mainTexture = PushedCheeseTile;

        // The pushed texture is shown for 0.07 seconds and then restored.
        KNN.I(this, 0.07f, _ResetTexture);
      }
    }

    void _ResetTexture() {
      BumberRenderer.material.mainTexture = CheeseTile;
    }

    #endregion

    #region Private Fields

    LDV _SoundPlayer;

    #endregion
  }
}
