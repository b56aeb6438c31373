/*
 * Pushes an object on the VUO.HZ layer away when a trigger contact begins, then slides Target out
 * and back while flashing its color. A flag and a tick deadline throttle contact handling. An
 * entry sets both, a stay refreshes the deadline, FixedUpdate clears the flag once the deadline
 * passes, and an exit clears it at once. Start must run before any trigger because it caches
 * Target's material and base color.
 */
using System;
using System.Collections;
using UnityEngine;

namespace A
{
    public sealed class BumperLight : MonoBehaviour
    {
        public  Transform Target;
        public  float     Force = 30f;
        private Color     _flashColor = new Color(0.75f, 0.75f, 1f);

        private MKO _scriptReferenceVfx;
        private Material _ins;
        /// <summary>
        /// Base color that each flash lerps from and is reset to when the animation ends.
        /// </summary>
        private Color _insColor;

        [JetBrains.Annotations.UsedImplicitly]
        private void Start()
        {
            _scriptReferenceVfx = JZY.CO<MKO>();
            // Reading .material gives this renderer its own material instance, so the flash
            // changes only this target.
            _ins                = Target.GetComponent<Renderer>().material;
            _insColor           = _ins.color;
        }

        private bool   _collideEffectCooldown;
        /// <summary>
        /// Deadline in DateTime ticks, each 100 ns.
        /// </summary>
        private long   _beepEffectCooldownUntil;

        [JetBrains.Annotations.UsedImplicitly]
        private void FixedUpdate()
        {
            if(_collideEffectCooldown)
            {
                if(DateTime.UtcNow.Ticks>_beepEffectCooldownUntil)
                {
                    _collideEffectCooldown = false;
                }
            }
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void OnTriggerEnter2D(Collider2D other)
        {
            if(_collideEffectCooldown)
            {
                return;
            }

            // The flag is set before the layer check, so contact with any collider starts the
            // cooldown.
            _collideEffectCooldown = true;
            
            UpdateBeepEffectCooldown();

            if(other.gameObject.layer==VUO.HZ)
            {
                _scriptReferenceVfx.JO(SoundType.Bumper);

                var player          = other.gameObject.GetComponentInParent<VUO>();
                var beepForceVector    = (Vector2)(transform.right*Force);
                var velocity        = player.CachedRigidBody.velocity;

                // The impulse is F plus F scaled by the part of the velocity heading against F.
                // With right (1,0), Force 30 and velocity (-10,5), the dot product is 300, divided
                // by 900 gives 1/3, and the impulse is (30,0)+(10,0)=(40,0). A body already moving
                // along F gets only F because Max clamps the term to 0.
                player.CachedRigidBody.AddForce(beepForceVector + beepForceVector * (Mathf.Max(0, Vector2.Dot(beepForceVector, -velocity)) / beepForceVector.sqrMagnitude), ForceMode2D.Impulse);
                player.TZ(1.55f);
                player.HP();

                StartCoroutine(Animate(0.5f, 1f));
            }
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void OnTriggerExit2D(Collider2D other)
        {
            // Clearing on exit lets the next entry react immediately instead of waiting out the
            // deadline.
            _collideEffectCooldown = false;
        }

        [JetBrains.Annotations.UsedImplicitly]
        private void OnTriggerStay2D(Collider2D other)
        {
            // While the flag is set, each stay call pushes the deadline out another half second.
            // FixedUpdate can clear the flag only after stay calls stop for that long. Once the
            // flag is clear, the contact is handled as a new entry.
            if(!_collideEffectCooldown)
            {
                OnTriggerEnter2D(other);
            }
            else
            {
                UpdateBeepEffectCooldown();
            }
        }

        private void UpdateBeepEffectCooldown()
        {
            // 5,000,000 ticks of 100 ns is 0.5 seconds.
            _beepEffectCooldownUntil = DateTime.UtcNow.Ticks + 5000000;
        }

        private IEnumerator Animate(float duration, float intensity)
        {
            // With duration 0.5, the outward slide takes 0.165 s and the return takes 0.33 s.
            yield return StartCoroutine(Move(2f, duration*0.33f, true));
            yield return StartCoroutine(Move(2f, duration*0.66f, false));
            
            // The loops stop before alpha reaches its end value, so position and color are snapped
            // back here.
            Target.localPosition = Vector3.zero;
            
            _ins.color = _insColor;
        }

        private IEnumerator Move(float distance, float length, bool fadeIn)
        {
            for(float t = 0; t<length;t=t+Time.deltaTime)
            {
                // Alpha rises from 0 toward 1 on the way out and falls from 1 toward 0 on the way
                // back.
                var alpha = (fadeIn?t/length:1-t/length);
                // Offsets along this object's right axis, up to distance units at the peak.
                Target.localPosition = alpha * transform.right * distance;
                _ins.color =Color.Lerp(_insColor, _flashColor, alpha);
                yield return null;
            }
        }
    }
}
