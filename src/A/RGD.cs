/*
 * Runs the character selection list. Init turns every character whose XN is set into a JGD view
 * model, sorts them, and hands them to a UDN scroll area of AGD entries. ON must come first,
 * because Init reads `_materialConfigurator` and `_store`, which only ON assigns. Every frame,
 * Update refreshes the entries and header, and rebuilds the list when the scroll controller's BD
 * flag is set. OnEnable subscribes to store, shelf and scroll events, and OnDisable removes those
 * handlers. They keep the view models and TD's buy/upgrade panel in step with the entry at the
 * scroll area's index AD.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>A manager class for list of characters for selecting a character to play.</summary>
	public sealed class RGD: MonoBehaviour
	{
		public Button I;
		public Button Z;
		public RectTransform FD;
		public ScrollRect DD;
		public RectTransform ND;
		public MNN VD;
		public MNN BD;
		public MNN ED;
		public MNN WD;
		public MNN YD;
		public Button AD;
		public BGD TD;
		public RectTransform KD;
		public RectTransform LD;

		/// <summary>
		/// Replaced by every Init; Update reattaches UpdateSelectedPanel after a rebuild.
		/// </summary>
		private UDN<JGD, AGD> _scrollArea;
		private GUD _materialConfigurator;
		private FZD _eventHandler;
		private NZD _scrollController;
		private QZD _uiEvents;
		private USD _store;
		private AUD _shelfManager;
		private bool _isPurchaseInProgress;
		/// <summary>
		/// Set once by ON so the services are looked up a single time; CharacterChanged ignores
		/// events until it is set.
		/// </summary>
		private bool readyToCall;
		/// <summary>
		/// Set by UN, then consumed and cleared by ScrollToFocus.
		/// </summary>
		private string _focusOnName;

		/// <summary>
		/// Last header values; UpdateHeader returns early while both still match.
		/// </summary>
		private int _lastNumber = -1;
		private int _lastStars = -1;

		#region Native
		[UsedImplicitly]
		private void Awake()
		{
			Init();
			_scrollArea.JD();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			AddButtonListeners();
			UpdateButtonStates();
			StartCoroutine(ScrollToFocus());
			TD.OD();

			// LD has two handlers: one forwards the selection to the scroll controller, the other
			// refreshes that character's progress.
			_store.LD += OnCharacterSelected;
			_store.LD += CharacterChanged;
			_store.QD += CharacterChanged;
			_scrollArea.YD += UpdateSelectedPanel;
			_shelfManager.XD += UpdateSelectedPanel;

			_scrollArea.JD();
			UpdateHeader();

			if (_store.JE()) {
				FGD.DD(Z);
			} else {
				FGD.FD(Z);
			}
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			// Stops ScrollToFocus and any rotation started by Rotate.
			StopAllCoroutines();

			RemoveButtonListeners();

			_scrollArea.OD();
			_scrollArea.YD -= UpdateSelectedPanel;

			_store.LD -= OnCharacterSelected;
			_store.LD -= CharacterChanged;
			_store.QD -= CharacterChanged;
			_shelfManager.XD -= UpdateSelectedPanel;
		}

		[UsedImplicitly]
		private void Update()
		{
			// A rebuild takes the whole frame; the flag is cleared so it happens once per request.
			if (_scrollController.BD) {
				Init();
				_scrollArea.YD += UpdateSelectedPanel;
				_scrollController.BD = false;
				return;
			}

			_scrollArea.JD();
			UpdateButtonStates();
			UpdateHeader();

			// TD.UD runs only when the purchase flag changes.
			if (_isPurchaseInProgress != _shelfManager.PurchaseInProgress)
			{
				_isPurchaseInProgress = _shelfManager.PurchaseInProgress;
				TD.UD(_shelfManager.PurchaseInProgress);
			}
		}

		#endregion

		public void ON(NZD scrollController)
		{
			this._scrollController = scrollController;

			if (readyToCall == false)
			{
				readyToCall = true;

				_eventHandler         = QFN.FD<FZD>();
				_materialConfigurator = QFN.FD<GUD>();
				_uiEvents             = QFN.FD<QZD>();
				_store                = QFN.FD<USD>();
				_shelfManager         = QFN.FD<AUD>();
			}
		}

		public void UN(string characterName)
		{
			_focusOnName = characterName;
		}

		private void Init()
		{
			// With false, TD keeps its local position, rotation and scale under the new parent.
			TD.transform.SetParent(transform, false);

			IEnumerable<KeyValuePair<string, JGD>> characterViewModels = CreateViewModels(_materialConfigurator.FD.WD);
			_scrollArea = new UDN<JGD, AGD>(characterViewModels, ND, DD, FD, true, GuiClicked);
			
			DD.horizontalNormalizedPosition = 0;
			
			UpdateButtonStates();
		}

		private void OnCharacterSelected(string characterName)
		{
			_scrollController.YB(characterName);
		}

		/// <summary>
		/// Callback for the scroll area. Listeners are cleared first so repeated calls for one
		/// entry don't stack handlers.
		/// </summary>
		private void GuiClicked(int index)
		{
			Button.ButtonClickedEvent onClick = _scrollArea.TD[index].ND.CD.onClick;
			onClick.RemoveAllListeners();
			onClick.AddListener(delegate {
				PointerSelected(index);
			});
		}

		/// <summary>
		/// A click on the entry already at AD selects it if owned. Any other click scrolls the list
		/// to that entry.
		/// </summary>
		private void PointerSelected(int index)
		{
			_uiEvents.RD(SoundType.FN);
			RDN<JGD, AGD> data = _scrollArea.TD[index];

			if (_scrollArea.AD == index && _store.QV(data.I))
			{
				_scrollController.YB(data.I);
				_eventHandler.MV();
				UpdateButtonStates();
			} else {
				Rotate(index);
			}
		}

		private void Rotate(int index)
		{
			// Stopping all coroutines first keeps two rotations from driving the scroll area at
			// once.
			StopAllCoroutines();
			StartCoroutine(_scrollArea.UD(index, 0.15f));
		}

		/// <summary>
		/// Repeats the search on three consecutive frames. The first entry in list order that
		/// matches either the focus name or the selected name wins.
		/// </summary>
		private IEnumerator ScrollToFocus()
		{
			for (int attempt = 0; attempt < 3; attempt++)
			{
				List<RDN<JGD, AGD>> views = _scrollArea.TD;
				for (int i = 0; i < views.Count; i++)
				{
					if (views[i].I == _focusOnName || views[i].I == _scrollController.SelectedCharacterName)
					{
						_scrollArea.ZD(i);
						break;
					}
				}
				yield return null;
			}

			_focusOnName = null;
			UpdateSelectedPanel();
		}

		/// <summary>
		/// Entries whose BD is false are skipped. The selected character takes priority over owned,
		/// and anything else gets the locked state Z.
		/// </summary>
		private void UpdateButtonStates()
		{
			List<RDN<JGD, AGD>> views = _scrollArea.TD;
			for (int i = 0; i < views.Count; i++)
			{
				RDN<JGD, AGD> view = views[i];
				bool owned = _store.QV(view.I);
				if (!view.BD) {
					continue;
				}

				XGD state;
				if (view.I == _scrollController.SelectedCharacterName) {
					state = XGD.DD;
				} else if (owned) {
					state = XGD.FD;
				} else {
					state = XGD.Z;
				}
				view.ND.RB(state);
			}
		}

		private void UpdateHeader()
		{
			int ownedCharacters = _store.RN;
			if (_scrollArea == null || ownedCharacters == _lastNumber && _store.UnlockedCharactersStars == _lastStars) {
				return;
			}

			_lastNumber = ownedCharacters;
			_lastStars  = _store.UnlockedCharactersStars;

			VD.YN = _lastNumber.ToString();
			BD.YN = "/ " + _scrollArea.TD.Count;
			ED.YN = _lastStars.ToString();
			WD.YN = "/ " + _store.CharactersMaxStars;

			// A TeamBonus of 150 becomes 15 and shows as "15". When the bonus is positive, KD is
			// shown and LD widens to 585; otherwise KD is hidden and LD narrows to 370.
			float teamBonus = _store.TeamBonus / 10f;
			if (teamBonus > 0f) {
				if (!KD.gameObject.activeInHierarchy) {
					KD.gameObject.SetActive(true);
					LD.sizeDelta = new Vector2(585f, LD.sizeDelta.y);
				}
				YD.EN("percent", teamBonus.ToString("F0"));
				// The speech prompt repeats until MarkTeamBonusSeen records "TeamBonus"; it is
				// reached only when the counts change.
				if (!_eventHandler.AutomaticallySwitchingActivities && !_store.LB("TeamBonus")) {
					_eventHandler.SN(new IHD("speech.teambonus"), true, true, MarkTeamBonusSeen);
				}
			} else if (KD.gameObject.activeInHierarchy) {
				KD.gameObject.SetActive(false);
				LD.sizeDelta = new Vector2(370f, LD.sizeDelta.y);
			}
		}

		private IEnumerable<KeyValuePair<string, JGD>> CreateViewModels(SUD.HUD characters)
		{
			List<KeyValuePair<string, JGD>> viewModels = new List<KeyValuePair<string, JGD>>();
			foreach (KeyValuePair<string, IUD> pair in characters)
			{
				if (pair.Value.XN)
				{
					JGD vm = new JGD();
					vm.I  = pair.Value;
					vm.Z  = _store.NB(pair.Value.FD);
					vm.FD = _materialConfigurator.FD.XD.Z;
					viewModels.Add(new KeyValuePair<string, JGD>(pair.Key, vm));
				}
			}
			viewModels.Sort(CompareCharacters);
			return viewModels;
		}

		/// <summary>
		/// Sorts by DD ascending, then by FD ordinal, so "B" sorts before "a".
		/// </summary>
		private static int CompareCharacters(KeyValuePair<string, JGD> first, KeyValuePair<string, JGD> second)
		{
			IUD a = first.Value.I;
			IUD b = second.Value.I;
			if (a.DD == b.DD) {
				return string.Compare(a.FD, b.FD, StringComparison.Ordinal);
			}
			return a.DD.CompareTo(b.DD);
		}

		/// <summary>
		/// Replaces the progress of the first entry whose name matches, then refreshes the panel.
		/// </summary>
		private void CharacterChanged(string characterName)
		{
			if (!readyToCall) {
				return;
			}

			PPD progress = _store.NB(characterName);
			foreach (RDN<JGD, AGD> view in _scrollArea.TD)
			{
				if (view.Z.I.FD == characterName)
				{
					view.Z.Z = progress;
					UpdateSelectedPanel();
					return;
				}
			}
		}

		#region Button click
		/// <summary>
		/// Nothing happens when AD is negative or the entry's VD is null. For an owned character, a
		/// missing cost calls TD.OD and stops. A cost of 500 with XN at 499 is not affordable, so
		/// the click opens the shop section instead.
		/// </summary>
		private void UpdateSelectedPanel()
		{
			if (_scrollArea.AD < 0) {
				return;
			}

			RDN<JGD, AGD> view = _scrollArea.TD[_scrollArea.AD];

			if (view.VD == null) {
				return;
			}

			string characterName = view.Z.I.FD;

			if (_store.QV(characterName))
			{
				int? cost = _materialConfigurator.FD.XD.VD(view.Z.I.DD, _store.NB(characterName).I);
				if (!cost.HasValue) {
					TD.OD();
					return;
				}

				bool evolve     = _store.NB(characterName).VD;
				bool affordable = cost.HasValue && !(_store.XN < cost.Value);

				TD.MD(view.ND.KD, false, OHD.JD(cost.ToString()), affordable, delegate {
					_uiEvents.RD(SoundType.FN);
					if (affordable) {
						// CB comes before DB so the new star plays its reveal when the entry
						// redraws.
						view.ND.CB();
						bool upgraded = _store.DB(characterName, cost.Value);
						if (PRD.VN) {
							Debug.Log("Character " + characterName + " upgrade: " + upgraded);
						}
						if (upgraded) {
							// Redraws the panel for the next level's cost; "Evolve" is recorded
							// only the first time.
							UpdateSelectedPanel();
							_eventHandler.ND.UD(0.5f);
							_eventHandler.ND.HD(cost.Value, null);
							TD.RD(1f);
							if (evolve && !_store.LB("Evolve")) {
								_store.QB("Evolve");
							}
						}
					} else {
						_eventHandler.OV(IZD.ShopSection.I);
					}
				}, evolve);
			} else {
				// An unowned character with a shop product buys through NN; without one, the
				// button opens the unavailable dialog.
				ARD product = FindProduct(view.Z.I);
				if (product != null) {
					TD.MD(view.ND.KD, true, OHD.JD(product.KN), true, delegate {
						_uiEvents.RD(SoundType.FN);
						_shelfManager.NN(product, view.Z.I.FD);
					}, false);
				} else {
					TD.MD(view.ND.KD, true, new IHD("characters.notavailable.button"), false, delegate {
						_uiEvents.RD(SoundType.FN);
						_eventHandler.PN(new IHD("dialog.itemunavailable.title"), new IHD("dialog.itemunavailable.message"), DialogImage.Z, new FKD.QGD[0]);
					}, false);
				}
			}
		}

		private ARD FindProduct(IUD character)
		{
			ARD product = _shelfManager.QD(character.FD);
			if (product == null && PRD.VN) {
				Debug.Log("Shop product not found for character: " + character.FD);
			}
			return product;
		}

		private void AddButtonListeners()
		{
			I.onClick.AddListener(SelectClicked);
			Z.onClick.AddListener(BackClicked);
			AD.onClick.AddListener(TeamBonusClicked);
		}

		private void RemoveButtonListeners()
		{
			I.onClick.RemoveAllListeners();
			Z.onClick.RemoveAllListeners();
			AD.onClick.RemoveAllListeners();
		}

		private void MarkTeamBonusSeen()
		{
			_store.QB("TeamBonus");
		}

		private void SelectClicked()
		{
			_uiEvents.RD(SoundType.FN);
			_eventHandler.MV();
		}

		private void BackClicked()
		{
			FGD.FD(Z);
			_uiEvents.RD(SoundType.FN);
			_eventHandler.HN();
		}

		/// <summary>
		/// The dialog opens only after the team bonus flag has been recorded.
		/// </summary>
		private void TeamBonusClicked()
		{
			if (_store.LB("TeamBonus")) {
				_uiEvents.RD(SoundType.FN);
				_eventHandler.PN(new IHD("dialog.teambonus.title"), new IHD("dialog.teambonus.message"), DialogImage.FD, new FKD.QGD[0]);
			}
		}
		#endregion
	}
}
