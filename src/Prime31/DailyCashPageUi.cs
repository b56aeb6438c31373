/*
 * Runs a daily cash reward page. A gift scales in and pulses until tapped, then swaps for the
 * reward panel, and a button press awards the cash (doubled or not), flies coins, closes the menu
 * and shows a notifications prompt. SetUp must run before the page is shown, since it stores the
 * amount and player and resets the flags. IsReady, IsCollected, IsDoubled and OpenRequested are
 * shared by the intro coroutine and the click handlers. Before IsReady, a gift tap only sets
 * OpenRequested, which ends the intro's pulse loop.
 */
using System;
using System.Collections;
using A;
using JetBrains.Annotations;
using P31.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed class DailyCashPageUi : PageUi
	{
		private static float LastShownTime;

		public Button GiftButton;
		public Button SkipButton;
		public Button CollectButton;
		public SText CollectLabel;
		public GameObject Gift;
		public GameObject Reward;
		public SText TitleLabel;
		public SText AmountLabel;
		public Image Background;
		public RectTransform Pulse;

		private bool IsReady;
		private bool IsCollected;
		private bool IsDoubled;
		private bool OpenRequested;
		private int Amount;
		private IPlayerLives Player;
		private PopupManager Popups;

		[UsedImplicitly]
		private void OnEnable()
		{
			// A page that has already paid out closes itself when enabled again instead of
			// replaying the intro.
			if (IsCollected)
			{
				Menu.Close();
				return;
			}

			ObserveButtons();
			StartCoroutine(PlayIntro());
			UpdateAmountLabel();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			UnobserveButtons();
		}

		private void ObserveButtons()
		{
			CollectButton.onClick.AddListener(HandleCollectClicked);
			GiftButton.onClick.AddListener(HandleGiftClicked);
			SkipButton.onClick.AddListener(HandleSkipClicked);
		}

		private void HandleDoubled()
		{
			Analytics.LogEvent(EventCategory.Ads, "DailyRewardDoubled", null);
			IsDoubled = true;
			TitleLabel.SetTerm("dailycash.doubled.title");
			CollectLabel.SetTerm("button.collect");
			Menu.Effects.PlayFireworks(0.6f);

			// When the page is hidden, the label jumps straight to the doubled value instead of
			// counting up over one second.
			if (gameObject.activeInHierarchy)
			{
				this.IA(1f, AnimateDoubledAmount);
			}
			else
			{
				UpdateAmountLabel();
			}
		}

		private void UpdateAmountLabel()
		{
			// For example, Amount 150 shows "300" once doubled; "D" formats the integer without
			// group separators.
			AmountLabel.Text = Mathf.RoundToInt(Amount * (IsDoubled ? 2 : 1)).ToString("D");
		}

		private void UnobserveButtons()
		{
			CollectButton.onClick.RemoveAllListeners();
		}

		private IEnumerator PlayIntro()
		{
			RectTransform giftRect = Gift.GetComponent<RectTransform>();
			yield return this.TweenScale(giftRect, 0.2f, t => Vector3.one * t);

			// Cleared after the scale-in, so gift taps during those first 0.2 seconds are dropped
			// and only a later tap opens the gift.
			OpenRequested = false;
			double startTime = GameTime.Current.Time;

			do
			{
				double elapsed = GameTime.Current.Time - startTime;
				// The pulse runs at 7 radians per second, so the scale swings between 0.9 and 1.1
				// about every 0.9 seconds.
				Pulse.localScale = Vector3.one * (float)(1d + 0.1 * Math.Sin(elapsed * 7d));
				yield return null;
			}
			while (!OpenRequested);

			Vector3 startScale = giftRect.localScale;
			yield return this.TweenScale(giftRect, 0.2f, t => Vector3.Lerp(startScale, Vector3.zero, t));

			Menu.Effects.PlayFireworks(0.6f);
			Gift.SetActive(false);
			Reward.SetActive(true);
			yield return this.TweenScale(Reward.GetComponent<RectTransform>(), 0.2f, t => Vector3.one * t);

			// Set only after the reward has fully scaled in, so collect and skip presses during
			// the intro do nothing.
			IsReady = true;
		}

		private IEnumerator Collect()
		{
			Player.CollectDailyCash(IsDoubled);
			CollectButton.gameObject.SetActive(false);
			// Set in the same frame as the payout, so further presses during the coin flight
			// cannot collect a second time.
			IsCollected = true;

			int amount = Amount;
			if (IsDoubled)
			{
				amount = amount * 2;
			}

			// The background fades to 33% alpha over 1.2 seconds, ignoring time scale.
			Background.CrossFadeAlpha(0.33f, 1.2f, true);
			yield return Menu.Effects.FlyCoins(amount, AmountLabel, Background.transform, 1f, 6f, false, false, true);
			yield return this.TweenScale(Reward.GetComponent<RectTransform>(), 0.2f, t => Vector3.one * (1f - t));

			Menu.Close();
			Popups.ShowPrompt(PopupManager.EventType.Notifications, new LocalizedText("dialog.notifications.message"), "AllowFreeGift", DialogImage.Gift);
		}

		public void SetUp(int amount, IPlayerLives player)
		{
			Amount = amount;
			Player = player;
			Popups = ReferenceRegistry.Find<PopupManager>();
			IsReady = false;
			IsCollected = false;
			IsDoubled = false;

			AmountLabel.Text = amount.ToString();
			TitleLabel.SetTerm("dailycash.title");
			// The button text matches the branch HandleCollectClicked will take on the first
			// press.
			CollectLabel.SetTerm(VOF.EA ? "dailycash.double.button" : "button.collect");

			Gift.SetActive(true);
			Reward.SetActive(false);
		}

		private void HandleCollectClicked()
		{
			if (IsReady && !IsCollected)
			{
				// When VOF.EA is true, the first press hands HandleDoubled to VOF.SA instead of
				// collecting. Once IsDoubled is set, the next press collects.
				if (!IsDoubled && VOF.EA)
				{
					VOF.SA(HandleDoubled);
				}
				else
				{
					StartCoroutine(Collect());
				}

				Audio.PlayOneShot(SoundType.Tap);
			}
		}

		private void HandleGiftClicked()
		{
			if (IsReady && !IsCollected)
			{
				StartCoroutine(Collect());
				Audio.PlayOneShot(SoundType.Tap);
			}
			else
			{
				OpenRequested = true;
			}
		}

		private void HandleSkipClicked()
		{
			if (IsReady && !IsCollected)
			{
				StartCoroutine(Collect());
				Audio.PlayOneShot(SoundType.Tap);
			}
		}

		private void AnimateDoubledAmount(float progress)
		{
			// For example, Amount 150 at progress 0.5 shows 225.
			AmountLabel.Text = Mathf.RoundToInt(Mathf.Lerp(Amount, Amount * 2, progress)).ToString("D");
		}
	}
}
