/*
 * Displays a combo counter with an attack-bonus line and drives its entrance animation from a
 * timer advanced in Update. Show fills the texts, makes both containers opaque and zeroes _timer,
 * which restarts the flash fade and the curve-driven scale. Hide runs the fade and slide-out in
 * HideCoroutine, then deactivates the object, and OnDisable rearms the slide-in for the next
 * activation.
 */
using System.Collections;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class WKF : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private MyText _comboLabel;

		[UsedImplicitly]
		[SerializeField]
		private MyText _comboCount;

		[SerializeField]
		[UsedImplicitly]
		private CanvasGroup _mainComboContainer;

		[SerializeField]
		[UsedImplicitly]
		private CanvasGroup _comboCountContainer;

		[SerializeField]
		[UsedImplicitly]
		private MyText _attackBonusText;

		[UsedImplicitly]
		[SerializeField]
		private RectTransform _comboContainer;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform _comboPowerContainer;

		[SerializeField]
		[UsedImplicitly]
		private Image _flashingImage;

		[UsedImplicitly]
		[SerializeField]
		private AnimationCurve _spawnCurve;

		private float _timer;
		private int _currentCombo;
		/// <summary>
		/// Cleared once the bonus text reaches its rest position; only OnDisable sets it again, so
		/// calling Show alone does not replay the slide-in.
		/// </summary>
		private bool moveLeftToRight = true;
		private float _comboLabelScale;
		/// <summary>
		/// Tag attached to the hide task started in Hide; Show passes the same tag to
		/// TaskManager.GA before making the containers visible again.
		/// </summary>
		private readonly TaskTag _comboFadeAway = new TaskTag("ComboFadeAway");
		private TaskObject _displayLerp;

		public void Show(int combo, float attackBonus)
		{
			_currentCombo = combo;

			_comboCount.VF(JQF.ZA(combo.ToString()));
			_attackBonusText.VF("battle.attackmultiplier", attackBonus.ToString("F1"));
			_timer = 0;
			LayoutRebuilder.MarkLayoutForRebuild(_comboContainer);

			TaskManager.GA(_comboFadeAway);
			_mainComboContainer.alpha = 1;
			_comboCountContainer.alpha = 1;

			ChameleonUtil.YA(_comboLabel, 0.3f);
			ChameleonUtil.YA(_comboCount, 0.3f);
			ChameleonUtil.YA(_attackBonusText, 0.3f);

			// The result sets the power container scale here and also multiplies the combo
			// container scale on every Update.
			_comboLabelScale = MathMx.Z(_currentCombo, 2, 8, 0.75f, 1.25f);
			_comboPowerContainer.localScale = Vector3.one * _comboLabelScale;
		}

		public void RequestValueCheck()
		{
			_comboCount.CJ(JQF.WF("battle.combo", "1234567890"));
			_attackBonusText.CJ(JQF.WF("battle.attackmultiplier", "1234567890."));
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			moveLeftToRight = true;
		}

		[UsedImplicitly]
		private void Update()
		{
			if (moveLeftToRight)
			{
				// With _timer*3 as the factor, the text moves from x=-300 to 0 over the first
				// third of a unit of _timer; Vector2.Lerp clamps, so _timer 0.1 gives x=-210 and
				// any _timer from 1/3 on gives exactly zero, which ends this branch.
				_attackBonusText.rectTransform.anchoredPosition = Vector2.Lerp(Vector2.left*300, Vector2.zero,
					_timer*3);
				if (_attackBonusText.rectTransform.anchoredPosition == Vector2.zero)
					moveLeftToRight = false;
			}

			_flashingImage.color = Color.Lerp(Color.white, Color.red, _timer * 3);
			ChameleonUtil.JA(_flashingImage, Mathf.Lerp(1f, 0f, _timer));

			// The curve is read at _timer/3, so its 0..1 range spans three units of _timer.
			_comboContainer.localScale = Vector3.one * _spawnCurve.Evaluate(_timer / 3) * _comboLabelScale;

			_timer += Time.deltaTime;
		}


		public void Hide()
		{
			// Does not start a second hide while the stored task exists and its WA flag is set.
			if (_displayLerp != null && _displayLerp.WA)
				return;

			_displayLerp = MXF.Z(this, HideCoroutine(), new TaskTag[] { _comboFadeAway });
		}

		private IEnumerator HideCoroutine()
		{
			yield return TaskObject.LA(0.33f, t =>
			{
				var alpha = 1 - t;
				_mainComboContainer.alpha = alpha;
				_comboCountContainer.alpha = alpha;
				_attackBonusText.rectTransform.anchoredPosition = Vector2.Lerp(Vector2.zero, Vector2.right * 300, t);
			});

			// Deactivating triggers OnDisable, which rearms the slide-in for the next Show.
			gameObject.SetActive(false);
		}
	}
}
