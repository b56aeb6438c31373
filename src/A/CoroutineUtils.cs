/*
 * Defers an action by one frame through a coroutine started on the given owner, so it runs only if
 * that owner stays active.
 */
using System;
using System.Collections;
using UnityEngine;

namespace A
{
    public static class CoroutineUtils
    {
        /// <summary>
        /// Runs the action on owner's next frame.
        /// </summary>
        public static void RunNextFrame(MonoBehaviour owner, Action action)
        {
            owner.StartCoroutine(NextFrame(action));
        }

        private static IEnumerator NextFrame(Action action)
        {
            // Yielding null resumes the coroutine on the next frame.
            yield return null;
            action();
        }
    }
}
