/*
 * Drives the action button area under a character: it shows a message, a claim group or an upgrade
 * price, depending on Mode. It fades itself in while showing, swaps two gleam labels each time the
 * Animator enters its Gleam state, and tweens a progress slider. SetMode records the mode that
 * SetBlocked relies on. Hide clears the button's listeners.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace Com.IxlaVex.Rope {
	public sealed class UpgradePanel : MonoBehaviour {
		public LocText PriceLabel;
		public LocText MessageLabel;
		public LocText ButtonLabel;
		public LocText FirstGleamLabel;
		public LocText SecondGleamLabel;
		public Slider Progress;
		public GameObject PriceGroup;
		public GameObject ClaimGroup;
		public Button ActionButton;
		public ButtonBackground ButtonBackground;
		public ButtonShine Shine;
		public GameObject ActiveIndicator;

		bool isShowing;
		CanvasGroup canvasGroup;
		Mode mode;
		bool isBlocked;
		CanvasGroup firstLabelGroup;
		CanvasGroup secondLabelGroup;
		bool showFirstLabel;
		bool isGleaming;
		float gleamTime;

		public Animator Animator;
		public float FadeDuration = 0.2f;
		public float CrossfadeDuration = 0.33f;

		[UsedImplicitly]
		void Awake() {
			canvasGroup = GetComponent<CanvasGroup>();
			firstLabelGroup = FirstGleamLabel.GetComponent<CanvasGroup>();
			secondLabelGroup = SecondGleamLabel.GetComponent<CanvasGroup>();
			// Only the first gleam label starts visible; each gleam then flips which one shows.
			secondLabelGroup.alpha = 0f;
		}

		void SetMode(Mode mode, LocParam text, bool canAfford, bool isEvolve) {
			// All groups are hidden first, so exactly one group matching the mode ends up visible.
			PriceGroup.SetActive(false);
			MessageLabel.gameObject.SetActive(false);
			ClaimGroup.SetActive(false);
			switch (mode) {
				case Mode.Disabled:
					MessageLabel.gameObject.SetActive(true);
					SetInteractable(false);
					MessageLabel.Set(text);
					break;
				case Mode.Message:
					MessageLabel.gameObject.SetActive(true);
					// Only Message mode respects the blocked flag; Claim and Upgrade are always
					// interactable.
					SetInteractable(!isBlocked);
					MessageLabel.Set(text);
					break;
				case Mode.Claim:
					ClaimGroup.SetActive(true);
					SetInteractable(true);
					break;
				case Mode.Upgrade:
					PriceGroup.SetActive(true);
					SetInteractable(true);
					ButtonLabel.Set(isEvolve ? "characters.evolve.button" : "characters.upgrade.button");
					PriceLabel.Set(text);
					PriceLabel.color = canAfford ? Color.white : Color.red;
					break;
			}
			this.mode = mode;
		}

		public void Hide() {
			if (canvasGroup == null) {
				canvasGroup = GetComponent<CanvasGroup>();
			}
			isShowing = false;
			ActionButton.onClick.RemoveAllListeners();
			canvasGroup.alpha = 0f;
		}

		public void SetInteractable(bool on) {
			ActionButton.interactable = on;
			ActiveIndicator.SetActive(on);
			ButtonBackground.SetColor(on ? ButtonColor.Green : ButtonColor.Gray);
			Shine.SetBaseColor(ButtonBackground.color);
		}

		public void SetBlocked(bool blocked) {
			isBlocked = blocked;
			// In other modes the flag is stored and takes effect when Message mode is set next.
			if (mode == Mode.Message) {
				SetInteractable(!blocked);
			}
		}

		public void DisableFor(float seconds) {
			ActionButton.interactable = false;
			// Only interactable is restored later; the indicator and button colors stay as they
			// were.
			this.InTime(seconds, EnableButton);
		}

		[UsedImplicitly]
		void Update() {
			if (!isShowing) {
				return;
			}
			// Alpha rises by deltaTime / FadeDuration per frame, so a full fade takes FadeDuration
			// seconds regardless of time scale.
			canvasGroup.alpha = Mathf.MoveTowards(canvasGroup.alpha, 1f, Time.unscaledDeltaTime / FadeDuration);
			UpdateGleam();
		}

		void UpdateGleam() {
			if (!isGleaming) {
				if (Animator.GetCurrentAnimatorStateInfo(0).IsName("Gleam")) {
					isGleaming = true;
					// The -0.2 start delays the crossfade 0.2 s after the Animator enters Gleam.
					gleamTime = -0.2f;
					showFirstLabel = !showFirstLabel;
				}
			}
			if (isGleaming) {
				gleamTime += Time.unscaledDeltaTime;
				if (gleamTime >= 0f) {
					firstLabelGroup.alpha = Mathf.MoveTowards(firstLabelGroup.alpha, showFirstLabel ? 1f : 0f, Time.unscaledDeltaTime / CrossfadeDuration);
					secondLabelGroup.alpha = Mathf.MoveTowards(secondLabelGroup.alpha, showFirstLabel ? 0f : 1f, Time.unscaledDeltaTime / CrossfadeDuration);
					// The gleam ends only after a full crossfade and once the Animator has left
					// Gleam, so each Gleam pass flips the labels once.
					if (gleamTime > CrossfadeDuration && !Animator.GetCurrentAnimatorStateInfo(0).IsName("Gleam")) {
						isGleaming = false;
					}
				}
			}
		}

		public Coroutine AnimateProgress(int from, int to, int total, float duration) {
			// total must be non-zero. For example, from 2 to 3 of 5 tweens the slider from 0.4 to
			// 0.6.
			float start = (float)from / total;
			float end = (float)to / total;
			return this.Tween(duration, t => Progress.value = start + (end - start) * t);
		}

		void EnableButton() {
			ActionButton.interactable = true;
		}

		public enum Mode {
			Disabled,
			Message,
			Claim,
			Upgrade,
		}
	}
}
