/*
 * Gives access to a particles controller through the public Particles field.
 */
using UnityEngine;

namespace A
{
    public sealed class EffectsController : MonoBehaviour
    {
        public ParticlesController Particles;

        public void StopAll()
        {
        }
    }
}
