/*
 * Drives a character list pane. It builds a sorted list of character entries from the meta-game
 * store's definitions. Every frame it sets each row's visual state from the selected and unlocked
 * characters. It also fills a details panel for the row at the list's selected index with an
 * upgrade, purchase or unavailable action. Awake reads services that Initialize resolves, so
 * Initialize has to run first. OnEnable attaches the button and store handlers and OnDisable
 * removes them. A pending upgrade is tracked through _purchasing and _purchasingEvolve until
 * CancelDuplicatesFlow clears it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// Character inventory pane
	public sealed class WEO : MonoBehaviour
	{
		public Button BackButton;
		public Button InfoButton;
		public RectTransform ListContainer;
		public ScrollRect ScrollRect;
		public RectTransform SelectedContainer;
		public YNY SelectedCounterLabel;
		public YNY TotalCounterLabel;
		public YNY HeartsCounterLabel;
		public YNY StarsCounterLabel;
		public YNY BonusLabel;
		public Button TeamBonusInfoButton;
		public CEO DetailsPanel;
		
		private APY<KEO, PEO> _inventory;
		private TJO _metaGameStore;
		private HWO _runnerMenuHandler;
		private KWO _runnerMenu;
		private MKO _soundManager;
		private NMO _playerCharactersStoreImpl;
		private NJO _iapService;
		/// <summary>
		/// Both fields start at -1, so the first UpdateUserInfo call sees a change from any count
		/// of zero or more and fills the labels.
		/// </summary>
		private int _lastSelectedCount = -1;
		private int _lastUnlockedStars = -1;
		private bool _initialized;
		
		/// <summary>
		/// Name that the next AnimateListSelection run scrolls to. Null means the menu's selected
		/// character, and the field is cleared once the run completes.
		/// </summary>
		private string _scrollToCharacter;
		public RectTransform TeamBonusPanel;
		public RectTransform TeamBonusMainPanel;
		/// <summary>
		/// While this names a character, its row is flagged and one of its duplicates is left out
		/// of the owned count.
		/// </summary>
		private string _purchasing;
		/// <summary>
		/// Holds the character's name while the evolve animation runs, which lets
		/// CancelDuplicatesFlow find its row.
		/// </summary>
		private string _purchasingEvolve;
		private bool _purchaseInProgress;
		/// <summary>
		/// Value handed in by DisableNewDotForCharacter and used as the progress value when the
		/// evolve animation starts.
		/// </summary>
		private float _purchaseProgress;
		[UsedImplicitly]
		private void Awake()
		{
			// SetContent builds _inventory here, before OnEnable and Update use it.
			SetContent();
			_inventory.FO();
		}
		
		[UsedImplicitly]
		private void OnEnable()
		{
			AddButtonListeners();
			UpdateItems();
			
			UpdateList();
			
			DetailsPanel.EO();
			
			// Each of the two store events calls both handlers. A change therefore passes the name
			// to the menu's GN, updates the entry's cached data and rebuilds the details panel.
			_playerCharactersStoreImpl.YY += OnCharacterUpgraded;
			_playerCharactersStoreImpl.YY += OnCharacterAdded;
			_playerCharactersStoreImpl.ZY += OnCharacterUpgraded;
			_playerCharactersStoreImpl.ZY += OnCharacterAdded;
			_inventory.GO += OnAdvancedInformationRequested;
			_iapService.RO += OnAdvancedInformationRequested;
			_inventory.FO();
			UpdateUserInfo();
			// Picks one of four TBO states for the info button. The choice comes from nested
			// checks on SA(0), the meta-game store's VO result and SA for the selected bet index.
			if (_playerCharactersStoreImpl.SA(0))
			{
				bool hasResults = _metaGameStore.CO.KO.VO(_playerCharactersStoreImpl);
				if (hasResults)
				{
					if (_playerCharactersStoreImpl.SA(_runnerMenuHandler.HO.ZO.SelectedBetIndex))
					{
						TBO.YO(InfoButton);
					}
					else
					{
						TBO.ZO(InfoButton);
					}
				}
				else
				{
					TBO.OO(InfoButton);
				}
			}
			else
			{
				TBO.CO(InfoButton);
			}
			// The duplicates speech is offered when BY is at least 3, the Duplicates flag is
			// unset, and the handler is not switching activities automatically.
			if (!_runnerMenuHandler.AutomaticallySwitchingActivities
				&& !_playerCharactersStoreImpl.JN("Duplicates")
				&& _playerCharactersStoreImpl.BY >= 3)
			{
				WZY.Z(_runnerMenuHandler, OfferDuplicates);
			}
		}

		/// <summary>
		/// A null argument keeps any pending scroll target. Coroutines can only start on an active
		/// object, so an inactive pane only stores the target, and the UpdateList call in OnEnable
		/// picks it up.
		/// </summary>
		public void UpdateList(string selectedCharacter = null)
		{
			if (selectedCharacter != null)
			{
				_scrollToCharacter = selectedCharacter;
			}
			if (gameObject.activeInHierarchy)
			{
				StartCoroutine(AnimateListSelection());
			}
		}
		
		private void OnCharacterUpgraded(string characterName)
		{
			_runnerMenu.GN(characterName);
		}

		/// <summary>
		/// Rebuilds the details panel for the entry at index SO, and a negative SO means no row is
		/// selected. Unlocked characters get an upgrade action priced by level. Locked ones get a
		/// store purchase or an unavailable notice. Nothing is built when BY is 1.
		/// </summary>
		private void OnAdvancedInformationRequested()
		{
			if (_inventory.SO < 0)
			{
				return;
			}
			VPY<KEO, PEO> item = _inventory.LO[_inventory.SO];
			if (item.ZO == null)
			{
				return;
			}
			if (_playerCharactersStoreImpl.BY == 1)
			{
				return;
			}
			string characterName = item.I.Item.CO;
			if (_playerCharactersStoreImpl.SP(characterName))
			{
				PQO data = _playerCharactersStoreImpl.HP(characterName);
				int level = data.Z;
				// The list is indexed by level, so a level at or past its end has no further
				// upgrade and the panel is reset with EO. With 3 entries, for example, a character
				// at level 3 stops here.
				List<int> requiredDuplicates = _metaGameStore.CO.JO.I;
				if (requiredDuplicates.Count <= level)
				{
					DetailsPanel.EO();
					return;
				}
				int required = requiredDuplicates[level];
				// A missing cost for this definition and level also means no upgrade is offered.
				int? cost = _metaGameStore.CO.JO.VO(item.I.Item.OO, level);
				if (!cost.HasValue)
				{
					DetailsPanel.EO();
					return;
				}
				bool evolve = data.NO;
				bool canAfford = _playerCharactersStoreImpl.KY >= cost.Value;
				int owned = data.I;
				// A pending purchase of this character holds back one duplicate. For example, 5
				// owned with 5 required reads 4 / 5 and counts as not enough.
				if (_purchasing == characterName)
				{
					owned--;
				}
				bool enough = owned >= required;
				if (!enough)
				{
					DetailsPanel.YO.PY(new TUO("button.duplicates.collect", owned + " / " + required));
					DetailsPanel.ZO.PY(new TUO("button.duplicates.buy", owned + " / " + required));
					// The float cast avoids integer division, so 2 of 5 gives 0.4 rather than 0.
					DetailsPanel.PO.value = (float)owned / required;
				}
				// On tap, the checks run in this order. Too few duplicates opens the collect flow
				// through RZ. A KY below the cost opens a shop section. Otherwise the upgrade is
				// attempted.
				DetailsPanel.MO(item.YO.BO, enough ? CEO.Mode.OO : CEO.Mode.CO, UUO.JO(cost.ToString()), canAfford, delegate
				{
					_soundManager.JO(SoundType.Tap, null);
					if (!enough)
					{
						_runnerMenuHandler.RZ(characterName, _metaGameStore);
						return;
					}
					if (!canAfford)
					{
						_runnerMenuHandler.EZ(WKO.ShopSection.Z);
						return;
					}
					item.YO.VA();
					// The panel rebuild, animations and flag updates below run only when LP
					// returns true.
					bool upgraded = _playerCharactersStoreImpl.LP(characterName, cost.Value, required, evolve);
					if (TXO.ZY)
					{
						UnityEngine.Debug.Log("Character " + characterName + " upgrade: " + upgraded);
					}
					if (upgraded)
					{
						// The recursive call rebuilds the panel for the new state before the
						// animations start. data.Z is read again after LP, and the bounds check
						// keeps the index inside requiredDuplicates.
						OnAdvancedInformationRequested();
						_runnerMenuHandler.YO.JO(0.5f);
						_runnerMenuHandler.YO.UO(cost.Value, null);
						DetailsPanel.OY(1f);
						if (data.Z < requiredDuplicates.Count)
						{
							int nextRequired = requiredDuplicates[data.Z];
							// With 7 owned and 5 required, for example, this passes 7 and 2.
							DetailsPanel.ZY(owned, owned - required, nextRequired, 1f);
						}
						// The Evolve flag is set the first time an evolving upgrade succeeds.
						if (evolve && !_playerCharactersStoreImpl.JN("Evolve"))
						{
							_playerCharactersStoreImpl.XN("Evolve");
						}
					}
				}, evolve);
			}
			else
			{
				// A locked character with a store product gets a purchase labelled with the
				// product's ZZ. With no product, a tap shows the unavailable dialog.
				DXO charProduct = GetProduct(item.I.Item);
				if (charProduct != null)
				{
					DetailsPanel.MO(item.YO.BO, CEO.Mode.I, UUO.JO(charProduct.ZZ), false, delegate
					{
						_soundManager.JO(SoundType.Tap, null);
						_iapService.PY(charProduct, item.I.Item.CO);
					}, false);
				}
				else
				{
					DetailsPanel.MO(item.YO.BO, CEO.Mode.Z, new TUO("characters.notavailable.button"), false, delegate
					{
						_soundManager.JO(SoundType.Tap, null);
						_runnerMenuHandler.CZ("Unavailable", new TUO("dialog.itemunavailable.title"), new TUO("dialog.itemunavailable.message"), DialogImage.I, new IEO.EEO[0]);
					}, false);
				}
			}
		}
		
		[UsedImplicitlyAttribute]
		private void OnDisable()
		{
			// Stopping coroutines here means an interrupted AnimateListSelection leaves
			// _scrollToCharacter set, so the next OnEnable scrolls to it again.
			StopAllCoroutines();
			
			RemoveButtonListeners();
			
			_inventory.WO();
			
			_inventory.GO -= OnAdvancedInformationRequested;
			_playerCharactersStoreImpl.YY -= OnCharacterUpgraded;
			_playerCharactersStoreImpl.YY -= OnCharacterAdded;
			_playerCharactersStoreImpl.ZY -= OnCharacterUpgraded;
			_playerCharactersStoreImpl.ZY -= OnCharacterAdded;
			_iapService.RO -= OnAdvancedInformationRequested;
			_soundManager.TO();
			// Runs after the coroutines stop, so a pending evolve is still reset even though its
			// animation was cut short.
			CancelDuplicatesFlow();
		}
		
		[UsedImplicitlyAttribute]
		private void Update()
		{
			// When the menu's NO flag is set, the list is rebuilt and the flag cleared, and the
			// rest of this frame is skipped. SetContent creates a new list object, so the GO
			// handler must be attached to it here, because the OnEnable subscription belongs to
			// the old one.
			if (_runnerMenu.NO)
			{
				SetContent();
				_inventory.GO += OnAdvancedInformationRequested;
				_runnerMenu.NO = false;
				return;
			}
			else
			{
				_inventory.FO();
				UpdateItems();
				UpdateUserInfo();
			}

			// The panel hears about purchase-in-progress only when the flag changes, not every
			// frame.
			if (_purchaseInProgress != _iapService.PurchaseInProgress)
			{
				_purchaseInProgress = _iapService.PurchaseInProgress;
				DetailsPanel.CY(_iapService.PurchaseInProgress);
			}
		}

		private void SetContent()
		{
			// Passing false keeps the panel's local position, rotation and scale under its new
			// parent.
			DetailsPanel.transform.SetParent(transform, false);
			
			IEnumerable<KeyValuePair<string, KEO>> items = GetSortedInventory(_metaGameStore.CO.LO);
			_inventory = new APY<KEO, PEO>(items, SelectedContainer, ScrollRect, ListContainer, true, SetupListItem);
			
			ScrollRect.horizontalNormalizedPosition = 0.0f;
			UpdateItems();
		}
		
		private void SetupListItem(int index)
		{
			// Clearing first leaves one handler per button when a row is set up again. The lambda
			// captures index, so each button reports the row position it was set up with.
			Button.ButtonClickedEvent onClick = _inventory.LO[index].YO.TO.onClick;
			onClick.RemoveAllListeners();
			onClick.AddListener(delegate
			{
				OnListItemPressed(index);
			});
		}
		
		private void OnListItemPressed(int index)
		{
			_soundManager.JO(SoundType.Tap, null);
			VPY<KEO, PEO> item = _inventory.LO[index];
			// Tapping the already selected row of an unlocked character passes the name to the
			// menu and calls BZ, the same call the back button makes. Any other tap scrolls to the
			// row.
			if (_inventory.SO == index && _playerCharactersStoreImpl.SP(item.Z))
			{
				_runnerMenu.GN(item.Z);
				_runnerMenuHandler.BZ();
				UpdateItems();
			}
			else
			{
				ScrollToItemAt(index);
			}
		}
		
		private DXO GetProduct(SJO definition)
		{
			DXO charProduct = _iapService.CY(definition.CO);
			
			if (charProduct == null)
			{
				if (TXO.ZY)
				{
					UnityEngine.Debug.Log("Shop product not found for character: " + definition.CO);
				}
			}
			return charProduct;
		}
		
		private void UpdateItems()
		{
			List<VPY<KEO, PEO>> items = _inventory.LO;
			for (int i = 0; i < items.Count; i++)
			{
				VPY<KEO, PEO> item = items[i];
				// Rows whose PO is false are skipped. The selected character takes priority over
				// unlocked, and the second OA argument flags the row with a pending purchase.
				bool unlocked = _playerCharactersStoreImpl.SP(item.Z);
				if (!item.PO)
				{
					continue;
				}
				PEO prefab = item.YO;
				AEO state;
				if (item.Z == _runnerMenu.SelectedCharacterName)
				{
					state = AEO.OO;
				}
				else if (unlocked)
				{
					state = AEO.CO;
				}
				else
				{
					state = AEO.I;
				}
				prefab.OA(state, item.Z == _purchasing);
			}
		}

		private void UpdateUserInfo()
		{
			int selected = _playerCharactersStoreImpl.BY;
			// Labels are rewritten only when BY or the unlocked star total has changed since the
			// last pass, so the call Update makes every frame usually does nothing. The null check
			// covers calls made before SetContent.
			if (_inventory != null && (selected != _lastSelectedCount || _playerCharactersStoreImpl.UnlockedCharactersStars != _lastUnlockedStars))
			{
				_lastSelectedCount = selected;
				_lastUnlockedStars = _playerCharactersStoreImpl.UnlockedCharactersStars;
				SelectedCounterLabel.AY = _lastSelectedCount.ToString();
				TotalCounterLabel.AY = "/ " + _inventory.LO.Count;
				HeartsCounterLabel.AY = _lastUnlockedStars.ToString();
				StarsCounterLabel.AY = "/ " + _playerCharactersStoreImpl.CharactersMaxStars;
				// TeamBonus is divided by 10 and shown with one decimal, so 25 reads 2.5. The main
				// panel is 585 wide while the bonus panel shows and 370 wide otherwise.
				float teamBonus = _playerCharactersStoreImpl.TeamBonus / 10f;
				if (teamBonus > 0f)
				{
					if (!TeamBonusPanel.gameObject.activeInHierarchy)
					{
						TeamBonusPanel.gameObject.SetActive(true);
						TeamBonusMainPanel.sizeDelta = new Vector2(585, TeamBonusMainPanel.sizeDelta.y);
					}
					BonusLabel.PY("percent", teamBonus.ToString("F1"));
					// While the TeamBonus flag is unset, this speech is offered on every label
					// refresh. OpenTeamBonusPanel, passed as its callback, sets the flag.
					if (!_runnerMenuHandler.AutomaticallySwitchingActivities
						&& !_playerCharactersStoreImpl.JN("TeamBonus"))
					{
						_runnerMenuHandler.OZ("TeamBonus", new TUO("speech.teambonus"), true, true, OpenTeamBonusPanel);
						VWO.OO(VWO.Category.Gameplay, "Team Bonus");
					}
				}
				else if (TeamBonusPanel.gameObject.activeInHierarchy)
				{
					TeamBonusPanel.gameObject.SetActive(false);
					TeamBonusMainPanel.sizeDelta = new Vector2(370, TeamBonusMainPanel.sizeDelta.y);
				}
			}
		}

		private void AddButtonListeners()
		{
			BackButton.onClick.AddListener(OnBackPressed);
			InfoButton.onClick.AddListener(OnInfoPressed);
			TeamBonusInfoButton.onClick.AddListener(OnTeamBonusInfoPressed);
		}
		
		private void ScrollToItemAt(int index)
		{
			// This stops every coroutine, including a running AnimateListSelection or evolve
			// animation. An evolve cut short here leaves _purchasingEvolve set.
			StopAllCoroutines();
			StartCoroutine(_inventory.JO(index, 0.15f));
		}
		
		private void RemoveButtonListeners()
		{
			// Removes every listener added at runtime, including any from other code. Listeners
			// set in the inspector remain.
			BackButton.onClick.RemoveAllListeners();
			InfoButton.onClick.RemoveAllListeners();
			TeamBonusInfoButton.onClick.RemoveAllListeners();
		}
	
		/// <summary>
		/// The menu reference is replaced on every call, but services are resolved from JZY only on
		/// the first call.
		/// </summary>
		public void Initialize(KWO runnerMenu)
		{
			_runnerMenu = runnerMenu;

			if (_initialized)
			{
				return;
			}

			_initialized = true;

			_runnerMenuHandler = JZY.CO<HWO>();
			_metaGameStore = JZY.CO<TJO>();
			_soundManager = JZY.CO<MKO>();
			_playerCharactersStoreImpl = JZY.CO<NMO>();
			_iapService = JZY.CO<NJO>();
		}
		
		/// <summary>
		/// Keeps definitions whose KY is set. Among those, definitions with FY unset are dropped
		/// unless the player has unlocked them.
		/// </summary>
		private IEnumerable<KeyValuePair<string, KEO>> GetSortedInventory(FJO.KJO items)
		{
			List<KeyValuePair<string, KEO>> inventory = new List<KeyValuePair<string, KEO>>();
			foreach (KeyValuePair<string, SJO> character in items)
			{
				if (character.Value.KY)
				{
					if (!character.Value.FY && !_playerCharactersStoreImpl.SP(character.Value.CO))
					{
						continue;
					}
					KEO item = new KEO
					{
						Castable = _metaGameStore.CO.JO,
						MenuHandler = _playerCharactersStoreImpl,
						
						Item = character.Value,
						Data = _playerCharactersStoreImpl.HP(character.Value.CO),
						CharacterMaxLevel = _metaGameStore.CO.JO.Z
					};
					inventory.Add(new KeyValuePair<string, KEO>(character.Key, item));
				}
			}
			inventory.Sort(Compare);
			return inventory;
		}
		
		private VPY<KEO, PEO> FromName(string toName)
		{
			// Returns null when no entry's definition has this name. If names repeat, the first
			// match wins.
			return _inventory.LO.FirstOrDefault(delegate(VPY<KEO, PEO> pair)
			{
				return pair.I.Item.CO == toName;
			});
		}
		
		private void OnCharacterAdded(string characterName)
		{
			if (!_initialized)
			{
				return;
			}
			
			PQO data = _playerCharactersStoreImpl.HP(characterName);
			VPY<KEO, PEO> item = FromName(characterName);
			if (item != null)
			{
				// Swaps in fresh data so the panel rebuilt below reads the new values.
				item.I.Data = data;
			}
			OnAdvancedInformationRequested();
		}

		public void ScrollToCharacter(string characterName, bool updateList = false)
		{
			_scrollToCharacter = characterName;
			if (updateList)
			{
				UpdateList();
			}
		}
		
		/// <summary>
		/// RefreshListEvo reads _purchasing and _purchaseProgress, so it depends on this call
		/// having been made first.
		/// </summary>
		public void DisableNewDotForCharacter(string characterName, float duplicatesCount)
		{
			_purchasing = characterName;
			_purchaseProgress = duplicatesCount;
		}

		public void RefreshListEvo()
		{
			// Passes the owned count info.I as the current value and the AO result for the level
			// as the target. When AO returns no value, the animation is skipped.
			PQO info = _playerCharactersStoreImpl.HP(_purchasing);
			StartCoroutine(EvolveCharacterAnimated(_purchasing,
				info.I,
				_metaGameStore.CO.JO.AO(info.Z)));
		}

		private IEnumerator EvolveCharacterAnimated(string character, int currentLevel, int? nextLevel)
		{
			// Cleared before any check, so the row flag and the one-duplicate deduction end even
			// when nextLevel has no value.
			_purchasing = null;
			if (nextLevel.HasValue)
			{
				_purchasingEvolve = character;
				// Animates only when the current count is at most the target. For example, 4
				// against 5 calls ZY with 3, 4 and 5. CancelDuplicatesFlow runs either way.
				if (currentLevel <= nextLevel.Value)
				{
					DetailsPanel.OY(_purchaseProgress);
					_soundManager.XO(SoundType.XpFlying);
					yield return DetailsPanel.ZY(currentLevel - 1, currentLevel, nextLevel.Value, _purchaseProgress);
					_soundManager.TO();
				}
				CancelDuplicatesFlow();
			}
		}
		
		private void OnBackPressed()
		{
			_soundManager.JO(SoundType.Tap, null);
			_runnerMenuHandler.BZ();
		}
		
		private void OnInfoPressed()
		{
			TBO.CO(InfoButton);
			_soundManager.JO(SoundType.Tap, null);
			_runnerMenuHandler.IY();
		}

		private void OpenTeamBonusPanel()
		{
			_playerCharactersStoreImpl.XN("TeamBonus");
		}

		private void OnTeamBonusInfoPressed()
		{
			// The dialog opens only once the TeamBonus flag is set. Before that, a press does
			// nothing, not even the tap sound.
			if (_playerCharactersStoreImpl.JN("TeamBonus"))
			{
				_soundManager.JO(SoundType.Tap, null);
				_runnerMenuHandler.CZ("TeamBonus", new TUO("dialog.teambonus.title"), new TUO("dialog.teambonus.message"), DialogImage.CO, new IEO.EEO[0]);
			}
		}
		
		/// <summary>
		/// Orders entries by YO, then by OO when YO ties. List.Sort is not stable, so entries equal
		/// on both keys can come out in any order.
		/// </summary>
		private static int Compare(KeyValuePair<string, KEO> a, KeyValuePair<string, KEO> b)
		{
			SJO aAsset = a.Value.Item;
			SJO bAsset = b.Value.Item;
			if (aAsset.YO == bAsset.YO)
			{
				return aAsset.OO.CompareTo(bAsset.OO);
			}
			return aAsset.YO.CompareTo(bAsset.YO);
		}

		private void CancelDuplicatesFlow()
		{
			// Does nothing unless an evolve is pending. The row reset and panel rebuild need the
			// entry and its view, but the name is cleared and CheckForSpeeches queued in either
			// case.
			if (_purchasingEvolve != null)
			{
				VPY<KEO, PEO> purchased = FromName(_purchasingEvolve);
				if (purchased != null && purchased.YO != null)
				{
					purchased.YO.YA(false);
					OnAdvancedInformationRequested();
				}
				_purchasingEvolve = null;
				WZY.Z(_runnerMenuHandler, CheckForSpeeches);
			}
		}
		
		IEnumerator AnimateListSelection()
		{
			// The lookup and KO call repeat once per frame for three frames, and the list is
			// re-read each time. A name with no row never calls KO. Afterwards the target is
			// cleared and the panel rebuilt.
			string scrollToName = _scrollToCharacter ?? _runnerMenu.SelectedCharacterName;
			for (int i = 0; i < 3; i++)
			{
				List<VPY<KEO, PEO>> items = _inventory.LO;
				for (int j = 0; j < items.Count; j++)
				{
					if(items[j].Z == scrollToName)
					{
						_inventory.KO(j);
						break;
					}
				}
				yield return null;
			}
			_scrollToCharacter = null;
			OnAdvancedInformationRequested();
		}
		
		private void OfferDuplicates()
		{
			_runnerMenuHandler.OZ("DuplicatesOld", new TUO("speech.duplicates.olduser"), true, true, OpenDuplicates);
		}
		
		private void OpenTeamBonusPanelOld()
		{
			_playerCharactersStoreImpl.XN("TeamBonus");
		}
		
		private void CheckForSpeeches()
		{
			if (!_runnerMenuHandler.AutomaticallySwitchingActivities)
			{
				// A BY of exactly 2 gets the new-user duplicates speech. Otherwise the BEO checks
				// JY and XY run first, and either one returning true ends the check before the
				// team bonus speech.
				if (!_playerCharactersStoreImpl.JN("Duplicates") && _playerCharactersStoreImpl.BY == 2)
				{
					_runnerMenuHandler.OZ("DuplicatesNew", new TUO("speech.duplicates.newuser"), true, true, OpenDuplicatesNew);
				}
				else
				{
					BEO speeches = JZY.CO<BEO>();
					if (speeches.JY(true))
					{
						return;	
					}
					if (speeches.XY(true))
					{
						return;
					}
					if (_playerCharactersStoreImpl.TeamBonus > 0 && !_playerCharactersStoreImpl.JN("TeamBonus"))
					{
						_runnerMenuHandler.OZ("TeamBonus", new TUO("speech.teambonus"), true, true, OpenTeamBonusPanelOld);
						VWO.OO(VWO.Category.Gameplay, "Team Bonus");
					}
				}
			}
		}
		
		/// <summary>
		/// Both duplicates callbacks only set the Duplicates flag, so accepting either speech stops
		/// both offers.
		/// </summary>
		private void OpenDuplicates()
		{
			_playerCharactersStoreImpl.XN("Duplicates");
		}

		private void OpenDuplicatesNew()
		{
			_playerCharactersStoreImpl.XN("Duplicates");
		}
	}
}
