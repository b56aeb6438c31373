using System;
using System.Collections;
using UnityEngine;

namespace A
{
    /// <summary>
    /// One firework: shown for Seconds, then it reports that it has finished.
    /// </summary>
    public sealed class Firework : MonoBehaviour
    {
        public float Seconds = 1f;

        public void Go(Action onFinished)
        {
            gameObject.SetActive(true);
            StartCoroutine(Finish(onFinished));
        }

        private IEnumerator Finish(Action onFinished)
        {
            yield return new WaitForSeconds(Seconds);
            onFinished();
        }
    }
}
