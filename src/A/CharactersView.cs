using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// View responsible of showing the list of the game characters, their stars and duplicates,
	/// and letting the player select, evolve or buy one of them.
	/// </summary>
	public sealed class CharactersView : MonoBehaviour
	{
		/// <summary>
		/// Mandatory reference to the button that closes the view.
		/// </summary>
		public Button CloseButton;

		/// <summary>
		/// Mandatory reference to the button that chooses and closes the view.
		/// </summary>
		public Button ChooseButton;

		/// <summary>
		/// Mandatory reference to the prefab used for every character button in the list.
		/// </summary>
		public RectTransform CharacterButtonPrefab;

		/// <summary>
		/// Mandatory reference to the scroll view that lists all the characters.
		/// </summary>
		public ScrollRect ScrollView;

		/// <summary>
		/// Mandatory reference to the characters content panel.
		/// </summary>
		public RectTransform CharactersContent;

		/// <summary>
		/// Mandatory reference to the button that opens the team bonus help dialog.
		/// </summary>
		public Button TeamBonusButton;

		/// <summary>
		/// Mandatory reference to the duplicates popup view used to propose purchases and evolutions.
		/// </summary>
		public DuplicatesPopupView DuplicatesPopupView;

		/// <summary>
		/// Mandatory reference to the shader label component that shows the number of unlocked characters.
		/// </summary>
		public ShaderLabel UnlockedLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows the total number of listed characters.
		/// </summary>
		public ShaderLabel TotalLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows the number of stars obtained for the characters.
		/// </summary>
		public ShaderLabel StarsLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows the total number of stars for the characters.
		/// </summary>
		public ShaderLabel TotalStarsLabel;

		/// <summary>
		/// Mandatory reference to the shader label component that shows the percentual from the team bonus.
		/// </summary>
		public ShaderLabel TeamBonusPercentLabel;

		/// <summary>
		/// Mandatory reference to the panel for the team bonus sub header,
		/// in case it must be deactivated entirely for when the percentage is 0.
		/// </summary>
		public RectTransform TeamBonusPanel;

		// Manages the catalog with the character offers, evolutions and products.
		private QXV _offerManager;

		// Provides information on the game characters, their stars, duplicates and hints.
		private KCV _charactersModel;

		// Provides access to the proper game manager in charge of navigation, dialogs and the helper speech bubbles.
		private ELV _gameManager;

		// Provides access to the selected character in the game.
		private HLV _homeManager;

		// Provides access to the sounds in the game for the tap sound effect.
		private LDV _audioManager;

		// Provides to manage the buying of game characters.
		private WDV _purchaseManager;

		// Whether the game managers have been gathered.
		private bool _getAudio;

		/// <summary>
		/// Mandatory reference to the main header to resize it according to the presence of the team bonus sub header panel.
		/// </summary>
		public RectTransform HeaderTransform;

		// Browsing controller for the current game characters.
		private HFN<CharacterData, CharacterButton> _characterBrowser;

		// Current number of characters unlocked by the player.
		private int _lastUnlockedCount = -1;

		// Current number of obtained stars of the unlocked characters.
		private int _lastStarCount = -1;

		// Last known status of the game store controller used to purchase the characters.
		private bool _lastIsPurchasing;

		// Character to select in the scrollable content on the next refresh.
		private string _passedSelectedCharacter;

		// Character whose evolution animation is running.
		private string _lastSelectedSkin;

		// Character whose evolution animation is pending.
		private string _lastSelected;

		// Duration of the pending evolution animation.
		private float _lastSelectedScale;

		/// <summary>
		/// Gathers all the required dependencies from the game managers.
		/// </summary>
		/// <param name="homeManager">Home manager component with the selected character.</param>
		public void Init(HLV homeManager)
		{
			// The home manager is replaced on every call, even when the managers were already
			// gathered.
			_homeManager = homeManager;

			// Managers are gathered only once; later calls only swap the home manager.
			if (_getAudio)
			{
				return;
			}
			_getAudio = true;

			// Gather the required game managers.
			_gameManager = MasterView.Master<ELV>();
			_offerManager = MasterView.Master<QXV>();
			_audioManager = MasterView.Master<LDV>();
			_charactersModel = MasterView.Master<KCV>();
			_purchaseManager = MasterView.Master<WDV>();
		}

		/// <summary>
		/// Wire up the view's reusable custom behaviours.
		/// </summary>
		[UsedImplicitly]
		void Awake()
		{
			// Awake runs before OnEnable, so the browser exists by the time OnEnable subscribes to
			// its events.
			InitializeBrowser();

			_characterBrowser.Update();
		}

		/// <summary>
		/// Wire up click events and initialize components.
		/// </summary>
		[UsedImplicitly]
		void OnEnable()
		{
			// Listeners are attached here and removed in OnDisable, so each enable adds exactly
			// one handler per button.
			AttachListeners();
			UpdateButtons();
			Refresh();
			DuplicatesPopupView.Hide();

			// Each model event gets two handlers: one selects the character in the home manager,
			// the other refreshes its browser data and the popup. OnDisable removes the same four.
			_charactersModel.NotifyUsedCharacterSoftlyEvent += NotifyCharacterBoughtEvent;
			_charactersModel.NotifyUsedCharacterSoftlyEvent += HandleCharacterUsed;
			_charactersModel.NotifyUnlockedCharacterSoftlyEvent += NotifyCharacterBoughtEvent;
			_charactersModel.NotifyUnlockedCharacterSoftlyEvent += HandleCharacterUsed;

			_characterBrowser.SelectedIndexChangedEvent += UpdateDuplicatesPopup;
			_purchaseManager.NotifyStatusUpdatedEvent += UpdateDuplicatesPopup;

			// The browser is updated before the counters so that the visible item count written in
			// the header is current.
			_characterBrowser.Update();
			PreInitializeList();

			// Pick the animation of the choose button according to the duplicates available.
			if (_charactersModel.HasDuplicates(0))
			{
				// Three scales of emphasis: base when the selected bet index also has duplicates,
				// fast when an evolution is available but not at that bet index, slow when
				// duplicates exist but no evolution is available.
				bool availableEvolution = _offerManager.CatalogItems.Duplicates.IsAvailableFor(_charactersModel);
				if (availableEvolution)
				{
					if (_charactersModel.HasDuplicates(_gameManager.Settings.Betting.SelectedBetIndex))
					{
						EvTooltipView.MakeBaseScaleAnimation(ChooseButton);
					}
					else
					{
						EvTooltipView.MakeFastScaleAnimation(ChooseButton);
					}
				}
				else
				{
					EvTooltipView.MakeSlowScaleAnimation(ChooseButton);
				}
			}
			else
			{
				EvTooltipView.MakeNoScaleAnimation(ChooseButton);
			}

			// Only display duplicates old user hint once.
			if (_charactersModel.HintedTee("Duplicates") == false && _charactersModel.Count >= 3)
			{
				// This hint is only for players with at least three characters; the two-character
				// case is handled in ShowHints. The callback marks the hint as shown.
				_gameManager.AddAsyncSpot("DuplicatesOld", new StringTee("speech.duplicates.olduser"), true, true, NotifyDuplicatesNewOldBoughtEvent);
			}
		}

		/// <summary>
		/// Refresh the shown content, selecting the given character or the home selected one.
		/// </summary>
		/// <param name="characterName">If set, the newly selected character.</param>
		public void Refresh(string characterName = null)
		{
			// A null name keeps any name already stored, so a pending selection is not lost.
			if (characterName != null)
			{
				_passedSelectedCharacter = characterName;
			}

			// Only start coroutines in active objects.
			if (gameObject.activeInHierarchy)
			{
				// StartCoroutine fails on an inactive object, so a refresh while hidden only
				// stores the name, and OnEnable calls Refresh again.
				StartCoroutine(SetupCharacterBrowserUpdate());
			}
		}

		/// <summary>
		/// Select a character that has just been used or unlocked.
		/// </summary>
		/// <param name="characterName">The name of the character.</param>
		void NotifyCharacterBoughtEvent(string characterName)
		{
			_homeManager.SelectCharacter(characterName);
		}

		/// <summary>
		/// Show the duplicates popup for the selected character: its evolution when unlocked, its purchase otherwise.
		/// </summary>
		void UpdateDuplicatesPopup()
		{
			// A negative index means nothing is selected.
			int selectedIndex = _characterBrowser.SelectedVisibilityIndex;
			if (selectedIndex < 0)
			{
				return;
			}

			// The instance is null when the item's button is not instantiated, so there is no
			// anchor for the popup.
			QFN<CharacterData, CharacterButton> item = _characterBrowser.VisibleItems[selectedIndex];
			if (item.Instance == null)
			{
				return;
			}

			// With a single character the popup is never shown.
			if (_charactersModel.Count == 1)
			{
				return;
			}

			string characterName = item.Data.Offer.Name;
			if (_charactersModel.IsUnlocked(characterName))
			{
				MGV character = _charactersModel.HintedCharacter(characterName);
				int stars = character.Stars;
				List<int> duplicatesRequired = _offerManager.CatalogItems.Evolutions.DuplicatesRequired;
				// When the star count reaches the length of the requirement list there is no next
				// evolution, so the popup is hidden. For example, with three entries a character
				// with three stars is fully evolved.
				if (duplicatesRequired.Count <= stars)
				{
					DuplicatesPopupView.Hide();
					return;
				}

				// The list is indexed by the current star count: with requirements {2, 5, 10} and
				// one star, five duplicates are needed.
				int required = duplicatesRequired[stars];
				int? cost = _offerManager.CatalogItems.Evolutions.CostFor(item.Data.Offer.SelectionIndex, stars);
				// A missing cost means this character has no evolution at this step.
				if (cost.HasValue == false)
				{
					DuplicatesPopupView.Hide();
					return;
				}

				bool isFinalEvolution = character.IsFinalEvolution;
				bool canAfford = cost.HasValue && !(_charactersModel.Coins < cost.Value);
				int duplicates = character.Duplicates;

				// The duplicate of a pending evolution animation is not counted yet.
				if (_lastSelected == characterName)
				{
					// The duplicate that the pending animation will show arriving is subtracted,
					// so the counter animates from one lower.
					duplicates = duplicates - 1;
				}

				bool hasEnoughDuplicates = duplicates >= required;
				if (hasEnoughDuplicates == false)
				{
					// Progress labels are only rewritten in collect mode; evolve mode keeps their
					// previous text. required is positive whenever this is reached, or the
					// division gives infinity or NaN.
					DuplicatesPopupView.CollectLabel.SetTerm(new StringTee("button.duplicates.collect", duplicates + " / " + required));
					DuplicatesPopupView.BuyLabel.SetTerm(new StringTee("button.duplicates.buy", duplicates + " / " + required));
					DuplicatesPopupView.ProgressSlider.value = (float)duplicates / required;
				}

				DuplicatesPopupView.Show(item.Component.PopupAnchor,
					hasEnoughDuplicates ? DuplicatesPopupView.Mode.Evolve : DuplicatesPopupView.Mode.Collect,
					StringUtils.MakeCostString(cost.ToString()), canAfford,
					() => NotifyEvolveEvent(item, characterName, character, duplicatesRequired, cost.Value, required, duplicates,
						hasEnoughDuplicates, canAfford, isFinalEvolution),
					isFinalEvolution);
			}
			else
			{
				// A locked character is shown as purchasable only if the store has a product for
				// it.
				JXV product = FindProduct(item.Data.Offer);
				if (product != null)
				{
					DuplicatesPopupView.Show(item.Component.PopupAnchor, DuplicatesPopupView.Mode.Purchase,
						StringUtils.MakeCostString(product.PriceString), false, () => NotifyBuyCharacterEvent(product, item), false);
				}
				else
				{
					DuplicatesPopupView.Show(item.Component.PopupAnchor, DuplicatesPopupView.Mode.Unavailable,
						new StringTee("characters.notavailable.button"), false, NotifyUnavailableEvent, false);
				}
			}
		}

		/// <summary>
		/// Handle a click on the evolve action of the duplicates popup.
		/// </summary>
		void NotifyEvolveEvent(QFN<CharacterData, CharacterButton> item, string characterName, MGV character, List<int> duplicatesRequired,
			int cost, int required, int duplicates, bool hasEnoughDuplicates, bool canAfford, bool isFinalEvolution)
		{
			// Checks run in this order: duplicates first, coins second, so a player short of both
			// is sent to the duplicates shop.
			_audioManager.PlaySfx(SoundType.Tap);

			// Not enough duplicates yet: offer to get more of them.
			if (hasEnoughDuplicates == false)
			{
				_gameManager.OpenDuplicatesShop(characterName, _offerManager);
				return;
			}

			// Not enough coins: open the coins shop.
			if (canAfford == false)
			{
				_gameManager.NavigateTo(PDV.ShopSection.Coins);
				return;
			}

			// Disable before upgrading.
			item.Component.DisableEvolveButton();

			// The button is disabled before the upgrade so a second tap cannot spend twice. If the
			// upgrade fails it stays disabled.
			bool isCharacterUpgraded = _charactersModel.UpgradeCharacter(characterName, cost, required, isFinalEvolution);

			if (HMV.LogEnabled)
			{
				Debug.Log("Character " + characterName + " upgrade: " + isCharacterUpgraded);
			}
			if (isCharacterUpgraded)
			{
				// The popup is rebuilt from the upgraded model before the progress animation
				// starts over it.
				UpdateDuplicatesPopup();

				// Show the spent coins animation.
				_gameManager.PurchaseManager.ChangeState(0.5f);
				_gameManager.PurchaseManager.AddSpot(cost, null);

				DuplicatesPopupView.Prepare(1f);
				// The check reads the star count after the upgrade. The remainder carried over is
				// duplicates minus required, for example 7 - 5 = 2 toward the next requirement.
				if (character.Stars < duplicatesRequired.Count)
				{
					int nextRequired = duplicatesRequired[character.Stars];
					DuplicatesPopupView.AnimateProgress(duplicates, duplicates - required, nextRequired, 1f);
				}

				// Mark the final evolution hint.
				if (isFinalEvolution && _charactersModel.HintedTee("Evolve") == false)
				{
					_charactersModel.SetHintedTee("Evolve");
				}
			}
		}

		/// <summary>
		/// Handle a click on the purchase action of the duplicates popup.
		/// </summary>
		void NotifyBuyCharacterEvent(JXV product, QFN<CharacterData, CharacterButton> item)
		{
			_audioManager.PlaySfx(SoundType.Tap);
			// Selection follows from the model's unlock event.
			_purchaseManager.BuyCharacter(product, item.Data.Offer.Name);
		}

		/// <summary>
		/// Handle a click on a character that can't be purchased.
		/// </summary>
		void NotifyUnavailableEvent()
		{
			_audioManager.PlaySfx(SoundType.Tap);
			// The empty array passes no extra buttons to the dialog.
			_gameManager.ShowDialog("Unavailable", new StringTee("dialog.itemunavailable.title"), new StringTee("dialog.itemunavailable.message"), DialogImage.Info, new QUV.HUV[0]);
		}

		/// <summary>
		/// Find the store product of a character.
		/// </summary>
		/// <param name="offer">The character offer.</param>
		/// <returns>The product, or null if there isn't one.</returns>
		JXV FindProduct(CharacterOffer offer)
		{
			JXV product = _purchaseManager.ProductForCharacter(offer.Name);
			if (product == null && HMV.LogEnabled)
			{
				Debug.Log("Shop product not found for character: " + offer.Name);
			}
			return product;
		}

		/// <summary>
		/// Handle the delegate to notify when a new character button has been instantiated and should configure its button.
		/// </summary>
		/// <param name="buttonIndex">The index of the button in the current visibility content list.</param>
		void NotifyChooseButton(int buttonIndex)
		{
			// Buttons are reused between items, so old listeners are removed before the new one is
			// added; otherwise one tap would run once per past binding.
			Button.ButtonClickedEvent choose = _characterBrowser.VisibleItems[buttonIndex].Component.SelectButton.onClick;
			choose.RemoveAllListeners();
			// The lambda captures the visibility index rather than the item, so it must be rebound
			// whenever a button is instantiated for another index.
			choose.AddListener(() => NotifyChooseItemEvent(buttonIndex));
		}

		/// <summary>
		/// Handle a click on a character: choose it if it's the selected unlocked one, otherwise scroll to it.
		/// </summary>
		/// <param name="buttonIndex">The index of the button in the current visibility content list.</param>
		void NotifyChooseItemEvent(int buttonIndex)
		{
			_audioManager.PlaySfx(SoundType.Tap);

			QFN<CharacterData, CharacterButton> data = _characterBrowser.VisibleItems[buttonIndex];
			// If the selected item is the current item and it's unlocked, choose it.
			if (_characterBrowser.SelectedVisibilityIndex == buttonIndex && _charactersModel.IsUnlocked(data.CharacterName))
			{
				_homeManager.SelectCharacter(data.CharacterName);
				_gameManager.Back();
				UpdateButtons();
			}

			// Otherwise move to the character.
			else
			{
				RefreshPositionAnimation(buttonIndex);
			}
		}

		/// <summary>
		/// Select the requested character in the browser during a few frames.
		/// </summary>
		IEnumerator SetupCharacterBrowserUpdate()
		{
			// The name is read once, so a name passed during the frames below waits for the next
			// refresh.
			string characterName = _passedSelectedCharacter ?? _homeManager.SelectedCharacterName;

			// Selection is retried over three frames because the visible items may not be laid out
			// on the first frame.
			for (int attempt = 0; attempt < 3; attempt++)
			{
				List<QFN<CharacterData, CharacterButton>> items = _characterBrowser.VisibleItems;
				for (int index = 0; index < items.Count; index++)
				{
					if (items[index].CharacterName == characterName)
					{
						_characterBrowser.Select(index);
						break;
					}
				}

				yield return null;
			}

			// The passed name is cleared only after the attempts, so a name that is never found is
			// still dropped.
			_passedSelectedCharacter = null;
			UpdateDuplicatesPopup();
		}

		/// <summary>
		/// Update the state of every instantiated character button.
		/// </summary>
		void UpdateButtons()
		{
			List<QFN<CharacterData, CharacterButton>> items = _characterBrowser.VisibleItems;
			for (int index = 0; index < items.Count; index++)
			{
				QFN<CharacterData, CharacterButton> item = items[index];
				bool isUnlocked = _charactersModel.IsUnlocked(item.CharacterName);
				// The unlock state is read first, but items without an instantiated button are
				// skipped.
				if (item.HasComponent == false)
				{
					continue;
				}

				KWV state;
				// Selected takes precedence over unlocked.
				if (item.CharacterName == _homeManager.SelectedCharacterName)
				{
					state = KWV.Selected;
				}
				else if (isUnlocked)
				{
					state = KWV.Unlocked;
				}
				else
				{
					state = KWV.Locked;
				}

				item.Component.SetState(state, item.CharacterName == _lastSelected);
			}
		}

		/// <summary>
		/// Cleanup listeners for the existing characters.
		/// </summary>
		[UsedImplicitly]
		void OnDisable()
		{
			// Coroutines are stopped first so that no selection or animation coroutine runs
			// against the shut-down browser.
			StopAllCoroutines();

			DetachListeners();

			// The browser is shut down before its event is removed, and OnEnable subscribes again.
			_characterBrowser.Shutdown();
			_characterBrowser.SelectedIndexChangedEvent -= UpdateDuplicatesPopup;

			_charactersModel.NotifyUsedCharacterSoftlyEvent -= NotifyCharacterBoughtEvent;
			_charactersModel.NotifyUsedCharacterSoftlyEvent -= HandleCharacterUsed;
			_charactersModel.NotifyUnlockedCharacterSoftlyEvent -= NotifyCharacterBoughtEvent;
			_charactersModel.NotifyUnlockedCharacterSoftlyEvent -= HandleCharacterUsed;

			_purchaseManager.NotifyStatusUpdatedEvent -= UpdateDuplicatesPopup;

			_audioManager.StopPlaying();
			// This finishes any evolution animation cut short by the coroutines stopped above, so
			// its state is not left behind.
			UpdateCharacterButton();
		}

		/// <summary>
		/// Update the ui objects with new information.
		/// </summary>
		[UsedImplicitly]
		void Update()
		{
			// Rebuild the browser when the home manager asks for it.
			if (_homeManager.MustPerformAsyncOperation)
			{
				// The new browser needs its own subscription; the old browser keeps its handler
				// and is not shut down here.
				InitializeBrowser();
				_characterBrowser.SelectedIndexChangedEvent += UpdateDuplicatesPopup;

				// The flag is cleared after the rebuild, and the rest of this frame's update is
				// skipped.
				_homeManager.MustPerformAsyncOperation = false;
				return;
			}

			// Refresh buttons.
			_characterBrowser.Update();
			UpdateButtons();
			PreInitializeList();

			// Inform the popup when the purchase status changes.
			if (_lastIsPurchasing != _purchaseManager.PurchaseInProgress)
			{
				// Status is cached so the popup is told only when the status changes, not every
				// frame.
				_lastIsPurchasing = _purchaseManager.PurchaseInProgress;
				DuplicatesPopupView.SetPurchasing(_purchaseManager.PurchaseInProgress);
			}
		}

		/// <summary>
		/// Create the browser with the listed characters.
		/// </summary>
		void InitializeBrowser()
		{
			// Display the popup in the correct parent.
			DuplicatesPopupView.transform.SetParent(transform, false);

			// Prepare the new items to show.
			IEnumerable<KeyValuePair<string, CharacterData>> pairs = FilteredPairs(_offerManager.CatalogItems.ProductForName);

			// Browse the catalog.
			_characterBrowser = new HFN<CharacterData, CharacterButton>(pairs, CharactersContent, ScrollView, CharacterButtonPrefab,
				true, NotifyChooseButton);

			// Make sure we start from the left side.
			ScrollView.horizontalNormalizedPosition = 0.0f;

			UpdateButtons();
		}

		/// <summary>
		/// Updates the top content bars and the team bonus panel when the unlocked characters or stars change.
		/// </summary>
		void PreInitializeList()
		{
			// The counters start at -1, so the first call always writes the labels.
			int newCount = _charactersModel.Count;

			// Quit if it's the same state.
			if (_characterBrowser == null || newCount == _lastUnlockedCount && _charactersModel.UnlockedCharactersStars == _lastStarCount)
			{
				return;
			}

			_lastUnlockedCount = newCount;
			_lastStarCount = _charactersModel.UnlockedCharactersStars;

			// Update the top content bar.
			UnlockedLabel.Text = _lastUnlockedCount.ToString();
			// The total counts only listed characters: enabled, and either available or already
			// unlocked.
			TotalLabel.Text = "/ " + _characterBrowser.VisibleItems.Count;
			StarsLabel.Text = _lastStarCount.ToString();
			TotalStarsLabel.Text = "/ " + _charactersModel.CharactersMaxStars;

			// TeamBonus is stored in tenths of a percent: 25 is shown as "2.5".
			float teamBonus = _charactersModel.TeamBonus / 10f;

			// Update the features bonus.
			if (teamBonus > 0)
			{
				// Activate the bonus if inactive only.
				if (TeamBonusPanel.gameObject.activeInHierarchy == false)
				{
					TeamBonusPanel.gameObject.SetActive(true);
					// The header is widened to make room for the team bonus panel and narrowed
					// back to 370 when the panel is hidden.
					HeaderTransform.sizeDelta = new Vector2(585f, HeaderTransform.sizeDelta.y);
				}

				// Show the percentual bonus.
				TeamBonusPercentLabel.SetTerm("percent", teamBonus.ToString("F1"));

				// If there is no operation going on and tha tip hasn't been hinted, show the team bonus information tip.
				if (_gameManager.AutomaticallySwitchingActivities == false && _charactersModel.HintedTee("TeamBonus") == false)
				{
					_gameManager.AddAsyncSpot("TeamBonus", new StringTee("speech.teambonus"), true, true, CloseTeeBonus);
					DebugAnalytics.TrackEvent(DebugAnalytics.Category.Gameplay, "Team Bonus");
				}
			}
			else
			{
				// Deactivate the team bonus panel if active only.
				if (TeamBonusPanel.gameObject.activeInHierarchy)
				{
					TeamBonusPanel.gameObject.SetActive(false);
					HeaderTransform.sizeDelta = new Vector2(370f, HeaderTransform.sizeDelta.y);
				}
			}
		}

		/// <summary>
		/// Map the buttons click functions.
		/// </summary>
		void AttachListeners()
		{
			CloseButton.onClick.AddListener(NotifyBackEvent);
			ChooseButton.onClick.AddListener(NotifyCloseEvent);
			TeamBonusButton.onClick.AddListener(NotifyTeamBonusEvent);
		}

		/// <summary>
		/// Move the browser to the visibility location of the given character.
		/// </summary>
		/// <param name="visibilityIndex">The visibility index to move to.</param>
		void RefreshPositionAnimation(int visibilityIndex)
		{
			// Stopping all coroutines also ends a pending selection or evolution animation
			// coroutine.
			StopAllCoroutines();
			StartCoroutine(_characterBrowser.MoveTowardsPositionInVisibility(visibilityIndex, 0.15f));
		}

		/// <summary>
		/// Remove buttons click events.
		/// </summary>
		void DetachListeners()
		{
			CloseButton.onClick.RemoveAllListeners();
			ChooseButton.onClick.RemoveAllListeners();
			TeamBonusButton.onClick.RemoveAllListeners();
		}

		/// <summary>
		/// Handle a click on the close button.
		/// </summary>
		void NotifyBackEvent()
		{
			_audioManager.PlaySfx(SoundType.Tap);
			_gameManager.Back();
		}

		/// <summary>
		/// Handle a click on the choose button.
		/// </summary>
		void NotifyCloseEvent()
		{
			// The choose button's emphasis animation is cleared before play starts.
			EvTooltipView.MakeNoScaleAnimation(ChooseButton);
			_audioManager.PlaySfx(SoundType.Tap);

			_gameManager.Play();
		}

		/// <summary>
		/// Open a popup to explain the team bonus.
		/// </summary>
		void NotifyTeamBonusEvent()
		{
			// The help dialog only opens after the team bonus tip has been shown once; before
			// that, taps do nothing, not even the sound.
			if (_charactersModel.HintedTee("TeamBonus"))
			{
				_audioManager.PlaySfx(SoundType.Tap);

				_gameManager.ShowDialog("TeamBonus", new StringTee("dialog.teambonus.title"), new StringTee("dialog.teambonus.message"), DialogImage.Help, new QUV.HUV[0]);
			}
		}

		/// <summary>
		/// Build an ordered character collection for the scrollable view.
		/// </summary>
		/// <param name="characters">The character offers by key.</param>
		/// <returns>A collection of ordered pairs of keys and character data.</returns>
		IEnumerable<KeyValuePair<string, CharacterData>> FilteredPairs(RXV.PXV characters)
		{
			// Get the complete models combining character and view data, and filter between the available characters.
			List<KeyValuePair<string, CharacterData>> pairs = new List<KeyValuePair<string, CharacterData>>();

			foreach (KeyValuePair<string, CharacterOffer> pair in characters)
			{
				if (pair.Value.Enabled)
				{
					// Skip unavailable characters the player doesn't own.
					if (pair.Value.Available == false
						&& _charactersModel.IsUnlocked(pair.Value.Name) == false)
					{
						continue;
					}

					CharacterData model = new CharacterData
					{
						Evolutions = _offerManager.CatalogItems.Evolutions,
						CharactersModel = _charactersModel,
						Offer = pair.Value,
						Character = _charactersModel.HintedCharacter(pair.Value.Name),
						MaxStars = _offerManager.CatalogItems.Evolutions.MaxStars
					};

					pairs.Add(new KeyValuePair<string, CharacterData>(pair.Key, model));
				}
			}

			// Sort the pairs by their selection index.
			pairs.Sort(PairComparisson);

			// Sorting is by selection index, then id index, so the order is stable for equal
			// selection indices.
			return pairs;
		}

		/// <summary>
		/// Retrieve the element for the name given one if present in the browser.
		/// </summary>
		/// <param name="characterName">The character name to search the element for.</param>
		/// <returns>The visibility cell element for the character, or null if not present.</returns>
		QFN<CharacterData, CharacterButton> ElementForName(string characterName)
		{
			// Scanning for an item is currently the only way.
			return _characterBrowser.VisibleItems.FirstOrDefault(item => item.Data.Offer.Name == characterName);
		}

		/// <summary>
		/// Handle a change in the data of a specified character.
		/// </summary>
		/// <param name="characterName">The character name whose model has changed.</param>
		void HandleCharacterUsed(string characterName)
		{
			// Quit if the managers haven't been gathered.
			if (_getAudio == false)
			{
				return;
			}

			MGV model = _charactersModel.HintedCharacter(characterName);
			QFN<CharacterData, CharacterButton> item = ElementForName(characterName);
			// An unlisted name gives a null item here, and there is no browser data to update.
			if (item != null)
			{
				item.Data.Character = model;
			}

			UpdateDuplicatesPopup();
		}

		/// <summary>
		/// Set the character to select, optionally refreshing the browser.
		/// </summary>
		/// <param name="newHint">The name of the character to select.</param>
		/// <param name="mustRefresh">Whether to refresh the browser content.</param>
		public void SetNewHint(string newHint, bool mustRefresh = false)
		{
			_passedSelectedCharacter = newHint;

			if (mustRefresh)
			{
				Refresh();
			}
		}

		/// <summary>
		/// Set the character whose evolution animation is pending.
		/// </summary>
		/// <param name="characterName">The character name.</param>
		/// <param name="duration">The duration of the animation.</param>
		public void PrepareEvolution(string characterName, float duration)
		{
			_lastSelected = characterName;
			_lastSelectedScale = duration;
		}

		/// <summary>
		/// Play the pending evolution animation.
		/// </summary>
		public void PlayEvolution()
		{
			MGV character = _charactersModel.HintedCharacter(_lastSelected);
			// RequiredFor is given the current stars and may return null, in which case no
			// animation is played.
			StartCoroutine(AnimateEvolution(_lastSelected, character.Duplicates, _offerManager.CatalogItems.Evolutions.RequiredFor(character.Stars)));
		}

		/// <summary>
		/// Animate the duplicates progress of a character.
		/// </summary>
		IEnumerator AnimateEvolution(string characterName, int duplicates, int? required)
		{
			// The pending mark is cleared before the early exit, so the duplicate counts again in
			// the popup.
			_lastSelected = null;
			if (required.HasValue == false)
			{
				yield break;
			}

			_lastSelectedSkin = characterName;
			// The progress is animated only up to the requirement; beyond it the bar would already
			// be full. For example, with 3 duplicates and 5 required, the bar goes from 2/5 to
			// 3/5.
			if (duplicates <= required.Value)
			{
				DuplicatesPopupView.Prepare(_lastSelectedScale);
				_audioManager.Play(SoundType.XpFlying);
				yield return DuplicatesPopupView.AnimateProgress(duplicates - 1, duplicates, required.Value, _lastSelectedScale);
				_audioManager.StopPlaying();
			}

			// The button is finished here even when the animation was skipped.
			UpdateCharacterButton();
		}

		/// <summary>
		/// Finish the evolution animation of the animated character and schedule the hints.
		/// </summary>
		public void UpdateCharacterButton()
		{
			// Quit if there's no animated character.
			if (_lastSelectedSkin == null)
			{
				return;
			}

			// Only refresh the character if it's visible.
			QFN<CharacterData, CharacterButton> item = ElementForName(_lastSelectedSkin);
			// The button may have scrolled out or not be instantiated; the hints are still
			// scheduled.
			if (item != null && item.Component != null)
			{
				item.Component.SetAnimating(false);
				UpdateDuplicatesPopup();
			}

			// Clear animated character.
			_lastSelectedSkin = null;
			// Hints are scheduled for the next frame on the game manager, which keeps running
			// after this view is disabled.
			CoroutineUtils.NextFrame(_gameManager, ShowHints);
		}

		/// <summary>
		/// Comparison helper to sort the pairs by the selection index, then by the id index.
		/// </summary>
		/// <param name="first">First pair to compare with.</param>
		/// <param name="second">Second pair to compare with.</param>
		/// <returns>Whether the first pair is before or after the second one.</returns>
		static int PairComparisson(KeyValuePair<string, CharacterData> first, KeyValuePair<string, CharacterData> second)
		{
			CharacterOffer offerA = first.Value.Offer;
			CharacterOffer offerB = second.Value.Offer;

			if (offerA.SelectionIndex == offerB.SelectionIndex)
			{
				return offerA.IdIndex.CompareTo(offerB.IdIndex);
			}

			return offerA.SelectionIndex.CompareTo(offerB.SelectionIndex);
		}

		void NotifyDuplicatesNewOldBoughtEvent()
		{
			_charactersModel.SetHintedTee("Duplicates");
		}

		void CloseTeeBonus()
		{
			_charactersModel.SetHintedTee("TeamBonus");
		}

		void ShowHints()
		{
			if (_gameManager.AutomaticallySwitchingActivities)
			{
				return;
			}

			// Only display duplicates new user hint once.
			if (_charactersModel.HintedTee("Duplicates") == false && _charactersModel.Count == 2)
			{
				_gameManager.AddAsyncSpot("DuplicatesNew", new StringTee("speech.duplicates.newuser"), true, true, CloseDuplicatesNewUser);
			}
			else
			{
				ScenarioHINT director = MasterView.Master<ScenarioHINT>();
				// Scenario hints take priority; the first one shown stops the rest.
				if (director.Show(true))
				{
					return;
				}

				if (director.ShowDuplicates(true))
				{
					return;
				}

				// Only display team bonus hint once.
				if (_charactersModel.TeamBonus > 0 && _charactersModel.HintedTee("TeamBonus") == false)
				{
					_gameManager.AddAsyncSpot("TeamBonus", new StringTee("speech.teambonus"), true, true, CloseTeamBonusTip);
					DebugAnalytics.TrackEvent(DebugAnalytics.Category.Gameplay, "Team Bonus");
				}
			}
		}

		void CloseDuplicatesNewUser()
		{
			_charactersModel.SetHintedTee("Duplicates");
		}

		void CloseTeamBonusTip()
		{
			_charactersModel.SetHintedTee("TeamBonus");
		}
	}
}
