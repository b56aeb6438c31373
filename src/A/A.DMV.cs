/*
 * Drives a physics body that shuttles between platforms by inverting its own gravity. TV arms it
 * and resets it to the pose captured in Awake. FixedUpdate then advances a timed state machine,
 * while collisions with the Platform layer move it from falling to waiting and from moving to
 * flipping. Each flip negates gravityScale through ApplyGravity. Impacts while moving fire one of
 * two particle sets, and platform contacts near the player play a rate-limited sound.
 */
#region using
using JetBrains.Annotations;
using UnityEngine;
#endregion

namespace A
{
  internal sealed class DMV : MonoBehaviour
  {

    /// <summary>
    /// Starting ends on the first platform contact (to Landed) or after PV seconds (to Moving).
    /// Flipping always lasts 0.33 s before the gravity sign changes.
    /// </summary>
    private enum State
    {
      Starting,
      Landed,
      Flipping,
      Moving
    }

    /* Static Fields */

    private static float unusedA;
    private static float unusedB;
    private static float unusedC;
    private static float unusedD;

    /* Non-Static Fields */

    public float YV = 2f;
    public bool AV;
    public float PV;
    private float stateTime;
    private Rigidbody2D body;
    private State state;
    private int platformLayer;
    private float soundCooldown;
    private LDV soundPlayer;
    private Transform player;
    private Vector2 unusedOffset;
    private Vector3 startLocalPosition;
    private bool startFlipped;
    private bool active;
    public ParticleSystem[] XV;
    public ParticleSystem[] MV;

    /* Methods */

    [UsedImplicitly]
    private void Awake()
    {
      body = GetComponent<Rigidbody2D>();
      startLocalPosition = transform.localPosition;
      // Kept so TV can restore the original gravity direction on every reset.
      startFlipped = AV;
      // Needs body, so it must come after GetComponent.
      ApplyGravity();
    }

    [UsedImplicitly]
    private void Start()
    {
      soundPlayer = GNN.BV<LDV>();
      platformLayer = LayerMask.NameToLayer("Platform");
    }

    [UsedImplicitly]
    private void FixedUpdate()
    {
      // Nothing runs until TV has been called. Inside FixedUpdate, Time.deltaTime returns the
      // fixed step.
      if (!active) { return; }
      if (soundCooldown > 0f)
      {
        soundCooldown -= Time.deltaTime;
      }
      stateTime += Time.deltaTime;
      switch (state)
      {
        case State.Starting:
          if (stateTime > PV)
          {
            stateTime = 0f;
            state = State.Moving;
          }
          break;
        case State.Landed:
          if (stateTime > PV)
          {
            stateTime = 0f;
            state = State.Flipping;
          }
          break;
        case State.Flipping:
          if (stateTime > 0.33f)
          {
            AV = !AV;
            ApplyGravity();
            stateTime = 0f;
            state = State.Moving;
          }
          break;
        case State.Moving:
          // Flipped bodies (AV true) are capped at half the speed, 7.5 against 15 units per
          // second. Comparing squared magnitudes avoids a square root.
          float maxSpeed = AV ? 7.5f : 15f;
          if (body.velocity.sqrMagnitude > maxSpeed * maxSpeed)
          {
            body.velocity = Vector2.ClampMagnitude(body.velocity, maxSpeed);
          }
          break;
      }
    }

    [UsedImplicitly]
    private void OnCollisionStay2D(Collision2D collision)
    {
      // Stay events only matter while falling toward a first platform or while moving. Landed and
      // Flipping rely on their timers instead.
      if (state != State.Starting && state != State.Moving) { return; }
      HandleCollision(collision);
    }

    [UsedImplicitly]
    private void OnCollisionEnter2D(Collision2D collision)
    {
      HandleCollision(collision);
    }

    private void HandleCollision(Collision2D collision)
    {
      if (collision.gameObject.layer != platformLayer) { return; }
      switch (state)
      {
        case State.Starting:
          state = State.Landed;
          break;
        case State.Moving:
        {
          // Contacts in the first 0.5 s of Moving are ignored, so touching the platform it is
          // leaving does not flip it straight back.
          if (active && stateTime > 0.5f)
          {
            PlayImpactParticles();
            state = State.Flipping;
            stateTime = 0f;
          }
          break;
        }
      }
      // Sound can also play for contacts in Landed or Flipping, but only after TV has set player.
      // The 1 s cooldown and the 300-unit radius limit repeats.
      if (!active) { return; }
      if (soundCooldown > 0f) { return; }
      float distance = Vector3.Distance(transform.position, player.position);
      if (distance >= 300f) { return; }
      soundPlayer.MV(SoundType.Crusher, transform.position);
      soundCooldown = 1f;
    }

    private void PlayImpactParticles()
    {
      if (AV)
      {
        foreach (ParticleSystem particleSystem in XV)
        {
          particleSystem.Play();
        }
      }
      else
      {
        foreach (ParticleSystem particleSystem in MV)
        {
          particleSystem.Play();
        }
      }
    }

    private void ApplyGravity()
    {
      // With YV = 2, AV false gives gravityScale 2 and AV true gives -2, pulling the body the
      // other way.
      float sign = AV ? -1f : 1f;
      body.gravityScale = YV * sign;
    }

    /// <summary>
    /// Resets the crusher for a new run: zero velocity, starting local position and gravity
    /// direction, and the Starting state with its timer cleared.
    /// </summary>
    public void TV(CKV target)
    {
      active = true;
      player = target.transform;
      body.velocity = Vector2.zero;
      transform.localPosition = startLocalPosition;
      AV = startFlipped;
      stateTime = 0f;
      state = State.Starting;
      ApplyGravity();
    }
  }
}
