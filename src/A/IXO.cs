/*
 * Drives a body that settles onto a platform, then flips its gravity and travels to the opposite
 * side each time it lands. Awake records the start position and gravity direction. QO, given the
 * player, restores them and activates the state machine in FixedUpdate. That machine moves
 * Starting to Moving after AO seconds, Resting to Flipping after AO, and Flipping to Moving after
 * 0.33 seconds with gravity inverted. Platform collisions turn Starting into Resting and end a
 * Moving phase older than half a second with particles and a flip, and may play a crusher sound
 * near the player.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    internal sealed class IXO : MonoBehaviour
    {
        [UsedImplicitly]
        private void Awake()
        {
            this.body = this.GetComponent<Rigidbody2D>();
            this.startPosition = this.transform.localPosition;
            // Kept so QO can restore the gravity direction after earlier flips.
            this.startInverted = this.PO;
            this.ApplyGravity();
        }

        [UsedImplicitly]
        private void Start()
        {
            this.soundManager = JZY.CO<MKO>();
            this.platformLayer = LayerMask.NameToLayer("Platform");
        }

        [UsedImplicitly]
        private void FixedUpdate()
        {
            // Before QO the body still falls under physics, but no timers or speed limits run.
            if (!this.active)
            {
                return;
            }
            if (this.soundCooldown > 0f)
            {
                this.soundCooldown -= Time.deltaTime;
            }
            // Time.deltaTime read inside FixedUpdate is the fixed step, so the timer counts
            // physics time.
            this.stateTimer += Time.deltaTime;
            switch (this.state)
            {
                case State.Starting:
                    if (this.stateTimer > this.AO)
                    {
                        this.stateTimer = 0f;
                        this.state = State.Moving;
                    }
                    break;
                case State.Resting:
                    // stateTimer is not cleared when a collision turns Starting into Resting, so
                    // time already spent Starting counts toward this wait.
                    if (this.stateTimer > this.AO)
                    {
                        this.stateTimer = 0f;
                        this.state = State.Flipping;
                    }
                    break;
                case State.Flipping:
                    if (this.stateTimer > 0.33f)
                    {
                        // With PO set, ApplyGravity makes gravityScale negative, so the body
                        // accelerates the opposite way.
                        this.PO = !this.PO;
                        this.ApplyGravity();
                        this.stateTimer = 0f;
                        this.state = State.Moving;
                    }
                    break;
                case State.Moving:
                {
                    // Speed is capped at 7.5 while PO is set and 15 otherwise; squared values are
                    // compared to avoid a square root.
                    float t = this.PO ? 7.5f : 15f;
                    if (this.body.velocity.sqrMagnitude > t * t)
                    {
                        this.body.velocity = Vector2.ClampMagnitude(this.body.velocity, t);
                    }
                    break;
                }
            }
        }

        [UsedImplicitly]
        private void OnCollisionStay2D(Collision2D collision)
        {
            // Stay callbacks matter only in the states that react to a platform; Enter callbacks
            // are handled in every state.
            if (this.state == State.Starting || this.state == State.Moving)
            {
                this.HandleCollision(collision);
            }
        }

        [UsedImplicitly]
        private void OnCollisionEnter2D(Collision2D collision)
        {
            this.HandleCollision(collision);
        }

        private void HandleCollision(Collision2D a)
        {
            int layer = a.gameObject.layer;
            // Collisions on any other layer have no effect.
            if (layer == this.platformLayer)
            {
                switch (this.state)
                {
                    case State.Starting:
                        this.state = State.Resting;
                        break;
                    case State.Moving:
                        // Contacts in the first half second of a Moving phase do not trigger a
                        // flip.
                        if (this.active && this.stateTimer > 0.5f)
                        {
                            this.PlayImpactParticles();
                            this.state = State.Flipping;
                            this.stateTimer = 0f;
                        }
                        break;
                }
                // The active test also keeps player from being read before QO sets it; after a
                // sound, further contacts stay silent for one second.
                if (this.active && this.soundCooldown <= 0f)
                {
                    if (Vector3.Distance(this.transform.position, this.player.position) < 300f)
                    {
                        this.soundManager.JO(SoundType.Crusher, this.transform.position);
                        this.soundCooldown = 1f;
                    }
                }
            }
        }

        private void PlayImpactParticles()
        {
            // The set is chosen from PO before the flip, so KO plays on impacts made with gravity
            // inverted and JO otherwise.
            if (this.PO)
            {
                foreach (ParticleSystem particleSystem in this.KO)
                {
                    particleSystem.Play();
                }
                return;
            }
            foreach (ParticleSystem particleSystem2 in this.JO)
            {
                particleSystem2.Play();
            }
        }

        private void ApplyGravity()
        {
            // With NO at 2, gravityScale is -2 when PO is set and 2 otherwise.
            this.body.gravityScale = this.NO * (this.PO ? -1 : 1);
        }

        public void QO(VUO a)
        {
            this.active = true;
            this.player = a.transform;
            // Velocity is cleared and position restored so each restart begins from rest at the
            // recorded spot.
            this.body.velocity = Vector2.zero;
            this.transform.localPosition = this.startPosition;
            this.PO = this.startInverted;
            this.stateTimer = 0f;
            // Every reset restarts from Starting, whatever state the body was in.
            this.state = State.Starting;
            this.ApplyGravity();
        }

        private State state;

        [UsedImplicitly]
        public bool PO;

        [UsedImplicitly]
        public float AO;

        private Rigidbody2D body;

        private int platformLayer;

        public float NO = 2f;

        private float soundCooldown;

        private MKO soundManager;

        private Transform player;

        private Vector3 startPosition;

        private bool startInverted;

        public ParticleSystem[] KO;

        public ParticleSystem[] JO;

        private bool active;

        private float stateTimer;

        private enum State
        {
            Starting,
            Resting,
            Flipping,
            Moving
        }
    }
}
