using System;
using System.Collections;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Panel of the reconnect view: shows the countdown and reports when the cooldown is over.
    /// </summary>
    public sealed class ReconnectScreen : MonoBehaviour
    {
        public int CountdownSeconds { get; private set; }

        public void Initialize(int countdownSeconds, Action onCooldownComplete, float cooldownSeconds)
        {
            CountdownSeconds = countdownSeconds;
            StartCoroutine(Cooldown(onCooldownComplete, cooldownSeconds));
        }

        private static IEnumerator Cooldown(Action onCooldownComplete, float cooldownSeconds)
        {
            yield return new WaitForSeconds(cooldownSeconds);
            onCooldownComplete();
        }
    }
}
