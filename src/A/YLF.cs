using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace A
{
	/// <summary>
	/// Plays queued view routines one after another, so logic events show on screen in the order
	/// they happened. Each routine carries a name for the state dump.
	/// </summary>
	public sealed class YLF
	{
		private readonly Queue<KeyValuePair<string, IEnumerator>> queue = new Queue<KeyValuePair<string, IEnumerator>>();
		private string current;
		private bool playing;
		private int generation;

		public void KA(string name, IEnumerator routine)
		{
			queue.Enqueue(new KeyValuePair<string, IEnumerator>(name, routine));
		}

		/// <summary>
		/// Starts playback on the owner unless it is already running.
		/// </summary>
		public void AA(MonoBehaviour owner)
		{
			if (playing)
			{
				return;
			}
			playing = true;
			owner.StartCoroutine(Play(generation));
		}

		/// <summary>
		/// Drops every queued routine; a running playback stops before its next routine.
		/// </summary>
		public void JA()
		{
			queue.Clear();
			current = null;
			playing = false;
			generation++;
		}

		/// <summary>
		/// A routine that drops everything queued behind it when it is reached.
		/// </summary>
		public IEnumerator IA()
		{
			queue.Clear();
			yield break;
		}

		public string EA()
		{
			StringBuilder builder = new StringBuilder("Routines:");
			if (current != null)
			{
				builder.Append(" [" + current + "]");
			}
			foreach (KeyValuePair<string, IEnumerator> routine in queue)
			{
				builder.Append(" " + routine.Key);
			}
			return builder.ToString();
		}

		private IEnumerator Play(int run)
		{
			while (run == generation && queue.Count > 0)
			{
				KeyValuePair<string, IEnumerator> routine = queue.Dequeue();
				current = routine.Key;
				yield return routine.Value;
			}
			if (run == generation)
			{
				current = null;
				playing = false;
			}
		}
	}
}
