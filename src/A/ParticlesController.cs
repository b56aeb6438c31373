/*
 * Unity component offering Launch for a particle flight and FlyCoins for coins; both return
 * without acting.
 */
using UnityEngine;

namespace A
{
    public sealed class ParticlesController : MonoBehaviour
    {
        public void Launch(GameObject particle, ACA from, RectTransform to, float duration, float scale, bool a, bool b, bool c)
        {
        }

        public void FlyCoins(int count, ACA from, Transform to, float duration, bool a)
        {
        }
    }
}
