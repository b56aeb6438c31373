/*
 * JA shows a "current/total" count only when it is asked to show one and total is above 1. EA
 * drives a progress slider and a time label from an active timer.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class SZA : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private AYA _TIMELEFT;
		[UsedImplicitly]
		[SerializeField]
		private Slider _PROGRESS;
		[SerializeField]
		[UsedImplicitly]
		private GameObject _POINTVIEW;
		[UsedImplicitly]
		[SerializeField]
		private Image _POINTPR;
		[UsedImplicitly]
		[SerializeField]
		private AYA _POINTCOUNT;
		private int _LASTSECONDS;

		public void JA(bool show, int current, int total)
		{
			var visible = show && total > 1;
			_POINTVIEW.SetActive(visible);
			if (!visible)
			{
				return;
			}
			var text = string.Concat(current, "/", total);
			_POINTCOUNT.KI(text);
		}

		public void EA(TNF timer)
		{
			if (timer == null || !timer.Active)
			{
				return;
			}
			// Nothing changes while timer.UA equals the value stored last time, so the slider
			// animation restarts at most once for each new value.
			if (_LASTSECONDS == timer.UA)
			{
				return;
			}
			StopAllCoroutines();
			_PROGRESS.maxValue = timer.UnitDuration;
			// With UnitDuration 60 and UA 130, this gives 60 - 10 = 50. An exact multiple gives
			// 60, which is reset to 0.
			long progress = timer.UnitDuration - timer.UA % timer.UnitDuration;
			if (progress == timer.UnitDuration)
			{
				progress = 0L;
			}
			// Units above 120 set the slider directly. Shorter units animate from progress +
			// partial up to progress + 1.
			if (timer.UnitDuration > 120)
			{
				_PROGRESS.value = progress;
			}
			else
			{
				var partial = progress != 0L ? 0f : OTF.ClientTimePartialSecond;

				ChameleonUtil.IA(this, 1f - partial, t => { _PROGRESS.value = progress + partial + ((1f - partial) * t); });
			}
			_TIMELEFT.AI((int)timer.UA, 2);
			_LASTSECONDS = (int)timer.UA;
		}
	}
}
