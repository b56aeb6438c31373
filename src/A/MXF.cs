using System;
using System.Collections;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Runs work through the coroutines of an owner, so it stops when the owner is destroyed or
	/// deactivated.
	/// </summary>
	public static class MXF
	{
		/// <summary>
		/// Runs the action on the next frame.
		/// </summary>
		public static void I(this MonoBehaviour owner, Action action)
		{
			owner.StartCoroutine(NextFrame(action));
		}

		/// <summary>
		/// Runs the action after the delay in seconds.
		/// </summary>
		public static void I(this MonoBehaviour owner, float delay, Action action)
		{
			owner.StartCoroutine(Delayed(delay, action));
		}

		public static TaskObject Z(this MonoBehaviour owner, IEnumerator routine, params TaskTag[] tags)
		{
			return TaskManager.CA(null, owner, routine, tags);
		}

		public static TaskObject Z(this MonoBehaviour owner, string name, IEnumerator routine, params TaskTag[] tags)
		{
			return TaskManager.CA(name, owner, routine, tags);
		}

		private static IEnumerator NextFrame(Action action)
		{
			yield return null;
			GVN.I(action);
		}

		private static IEnumerator Delayed(float delay, Action action)
		{
			yield return new WaitForSeconds(delay);
			GVN.I(action);
		}
	}
}
