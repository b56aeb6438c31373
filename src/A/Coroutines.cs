using System;
using System.Collections;
using UnityEngine;

namespace A
{
    internal static class Coroutines
    {
        public static IEnumerator Invoke(Action action)
        {
            yield return null;
            action();
        }

        public static IEnumerator Invoke(float delay, Action action)
        {
            yield return new WaitForSeconds(delay);
            action();
        }
    }
}
