using System;
using System.Collections;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Holds small helpers for components, delayed actions in coroutines, and strings.
    /// </summary>
    public static class UnityUtils
    {
        public static T GetRequiredComponent<T>(GameObject gameObject) where T : Component
        {
            T t = gameObject.GetComponent<T>();
            if (t == null)
            {
                throw new UnityException("No component of type " + typeof (T).FullName + " in game object " + gameObject.name);
            }
            return t;
        }

        /// <summary>
        /// Runs the action after one frame.
        /// </summary>
        public static IEnumerator Delay(Action action)
        {
            yield return null;
            action();
        }

        public static IEnumerator Delay(float secs, Action action)
        {
            // Uses wall-clock ticks, 10,000,000 a second, so the wait ignores Time.timeScale; 0.5
            // seconds gives 5,000,000 ticks.
            long end = DateTime.UtcNow.Ticks + (long)(secs * 1e7);
            while (end > DateTime.UtcNow.Ticks)
            {
                yield return null;
            }
            action();
        }

		public static string RemoveFirstChar(string str)
		{
			// An empty string throws here.
			return str.Substring(1);
		}
    }
}
