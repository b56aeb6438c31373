/*
 * Drives the lives page. SetUp stores the lives source, the maximum and the cost, paints the page,
 * then subscribes to life-count and refill events that recompute the state and repaint the labels
 * and ad section. Update refreshes the next-life countdown every frame while lives are not full.
 * Button listeners are attached on enable and removed on disable, and the lives subscriptions are
 * dropped on destroy. The event handlers and Update read Lives and Rewards, so SetUp has to run
 * before they fire.
 */
using A;
using JetBrains.Annotations;
using P31.UI.Buttons;
using P31.UI.Text;
using UnityEngine;
using UnityEngine.UI;

namespace Prime31
{
	public sealed partial class LivesPageUi : PageUi
	{
		public HSprite AddLifeSprite;
		public Button AdButton;
		public Button FreeLifeButton;
		public Button InfoButton;

		public SText LivesLabel;
		public SText InfoLabel;

		public SText NextLifeLabel;
		public SText ConsumeLabel;

		public SText TopLeftLabel;

		private IPlayerLives Lives;

		private EnergyState State;

		private int LivesTotal;
		private int NextLifeCost;
		private RewardActions Rewards;
		private int LastLifeCount = -1;

		/// <summary>
		/// The enabled look uses green shades and the disabled look uses greys.
		/// </summary>
		private readonly Color RedButtonSpriteColor = new Color32(28, 171, 0, 255);
		private readonly Color RedButtonSpriteColorDisabled = new Color32(110, 110, 110, 255);
		private readonly Color RedButtonColor = new Color32(68, 185, 46, 255);
		private readonly Color RedButtonColorHover = new Color32(118, 205, 101, 255);

		private readonly Color BlueButtonSpriteColor = new Color32(120, 120, 120, 255);
		private readonly Color BlueButtonSpriteColorDisabled = new Color32(138, 138, 138, 255);
		private readonly Color BlueButtonColor = new Color32(183, 183, 183, 255);
		private readonly Color BlueButtonColorHover = new Color32(74, 74, 74, 255);

		public enum EnergyState
		{
			Full,
			NeedMore,
			Zero
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			ObserveButton();
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			UnobserveButton();
		}

		[UsedImplicitly]
		private void OnDestroy()
		{
			Lives.OnLifeCountChange -= HandleOnLifeCountChange;
			Lives.OnLivesRefill -= HandleOnLifeCountChange;
		}

		private void ObserveButton()
		{
			AdButton.onClick.AddListener(HandleAdButtonClicked);

			// The free-life listener is attached through this.I only when the button component is
			// enabled at that moment.
			if (FreeLifeButton.enabled)
			{
				this.I(0.5f, ObserveFreeButton);
			}

			InfoButton.onClick.AddListener(HandleInfoButtonClicked);
		}

		private void HandleOnLifeCountChange()
		{
			UpdateState();
			UpdateChangeLivesUi();
		}

		private void UnobserveButton()
		{
			AdButton.onClick.RemoveAllListeners();
			FreeLifeButton.onClick.RemoveAllListeners();
			InfoButton.onClick.RemoveAllListeners();
		}

		public void SetUp(IPlayerLives lives, PlayerData playerData, RewardActions actions)
		{
			Lives = lives;
			Rewards = actions;

			LivesTotal = playerData.LifeMax;
			NextLifeCost = playerData.NextLifeCost;

			// Painting before subscribing shows the current count right away rather than waiting
			// for the first event.
			HandleOnLifeCountChange();
			Lives.OnLifeCountChange += HandleOnLifeCountChange;
			Lives.OnLivesRefill += HandleOnLifeCountChange;
		}

		private void UpdateState()
		{
			int lifeCount = Lives.LifeCount;
			// Zero is checked first, so an empty count never reports Full.
			if (lifeCount == 0)
			{
				State = EnergyState.Zero;
			}
			else if (Lives.IsFull)
			{
				State = EnergyState.Full;
			}
			else
			{
				State = EnergyState.NeedMore;
			}
		}

		[UsedImplicitly]
		void Update()
		{
			if (State != EnergyState.Full)
			{
				// The label hides when the value is zero. The same value is formatted as a
				// countdown.
				NextLifeLabel.gameObject.SetActive(Rewards.NextLifeCost > 0);
				NextLifeLabel.SetTerm("energy.morein.label", ZenUtils.FormatCountdown(Rewards.NextLifeCost));
			}
		}

		private void UpdateChangeLivesUi()
		{
			LivesLabel.Text = Lives.LifeCount + "/" + LivesTotal;
			TopLeftLabel.Text = NextLifeCost.ToString();
			// The text is white when lives are full and red otherwise.
			TopLeftLabel.color = Lives.HasFullLives() || State == EnergyState.Full ? Color.white : Color.red;

			switch (State)
			{
				case EnergyState.Zero:
					InfoLabel.SetTerm("energy.zero.title");
					ConsumeLabel.SetTerm("energy.refillnow.label");

					LivesLabel.color = Color.red;
					// Zero and NeedMore enable the ad section; Full disables it.
					UpdateAdSectionUi(true);

					break;

				case EnergyState.Full:
					InfoLabel.SetTerm("energy.full.title");

					LivesLabel.color = Color.white;
					NextLifeLabel.SetTerm("energy.energised.label");
					ConsumeLabel.SetTerm("energy.full.label");

					UpdateAdSectionUi(false);
					break;

				case EnergyState.NeedMore:
					InfoLabel.SetTerm("energy.getmore.title");
					ConsumeLabel.SetTerm("energy.refillnow.label");

					LivesLabel.color = Color.white;
					UpdateAdSectionUi(true);
					break;
			}
		}

		private void UpdateAdSectionUi(bool flag)
		{
			AdButton.interactable = flag;

			HSprite sprite = AdButton.GetComponent<HSprite>();
			// The normal and disabled colours are set to the same value, so the button looks the
			// same either way.
			sprite.color = flag ? RedButtonSpriteColor : RedButtonSpriteColorDisabled;
			sprite.DisabledColor = flag ? RedButtonSpriteColor : RedButtonSpriteColorDisabled;

			ConsumeLabel.color = flag ? Color.white : BlueButtonColor;
			ConsumeLabel.GetComponent<Shadow>().effectColor = flag ? Color.black : BlueButtonColorHover;

			AddLifeSprite.color = flag ? RedButtonColor : BlueButtonSpriteColor;
			AddLifeSprite.DisabledColor = flag ? RedButtonColorHover : BlueButtonSpriteColorDisabled;
		}

		private void ObserveFreeButton()
		{
			// A free-life press runs the same handler as the info button.
			FreeLifeButton.onClick.AddListener(HandleInfoButtonClicked);
		}

		private void HandleAdButtonClicked()
		{
			// Opens the lives section of the shop when lives are not full. Otherwise it calls
			// RefillLives, plays fireworks and repaints the page.
			if (!Lives.HasFullLives())
			{
				ShopManager popup = ReferenceRegistry.Find<ShopManager>();
				popup.OpenSection(CenterButton.ShopSection.Lives);
			}
			else
			{
				Lives.RefillLives();
				Menu.Effects.PlayFireworks(1f);
				HandleOnLifeCountChange();
			}
		}
	}
}
