/*
 * Shows a count on a label and replays a scale pop each time the value changes. Show stores and
 * prints the new count, plays the spawn sound and hands MXF.Z a TaskObject.LA lambda that scales
 * _spawnTransform; Hide blanks the label.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using JetBrains.Annotations;

namespace A
{
	public sealed class UKF : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private MyText _label;

		[UsedImplicitly]
		[SerializeField]
		private Transform _spawnTransform;

		[UsedImplicitly]
		[SerializeField]
		private AnimationCurve _spawnCurve;
		[UsedImplicitly]
		[SerializeField]
		[SoundGroup]
		private string _spawnSound;

		private int _count;

		public void Show(int count)
		{
			// Repeated values are skipped; because Hide sets _count to -1, the next positive Show
			// always passes this check.
			if (count == _count)
				return;

			if (count <= 0)
			{
				Hide();
				return;
			}

			_count = count;
			_label.SI = count.ToString("D");

			// Counts of 3 or less pop larger, e.g. 2 scales to curve(t)*1.6 while 4 scales to
			// curve(t)*1.
			var special = count <= 3;
			var targetScale = special ? 1.6f : 1f;

			MasterAudio.PlaySoundAndForget(_spawnSound);

			MXF.Z(this, TaskObject.LA(1f, (t) =>
			{
				_spawnTransform.localScale = Vector3.one * _spawnCurve.Evaluate(t) * targetScale;
			}), new TaskTag[0]);
		}

		public void Hide()
		{
			_label.SI = string.Empty;
			_count = -1;
		}
	}
}
