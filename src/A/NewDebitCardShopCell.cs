/*
 * Popup that offers a duplicate card of a character in exchange for gems. ConfigureWith loads the
 * character's picture, its previous-purchase count and the card cost. A missing cost puts the
 * popup into NotAvailable; otherwise UpdateState picks Allowed or Forbidden by comparing the
 * player's gems with the cost. UpdateState runs again on every enable and on every
 * CurrenciesChanged event while the popup is enabled. The purchase button acts on the current
 * state: it does nothing, opens the currency shop section, or buys the card and opens the
 * duplicate dialog.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class NewDebitCardShopCell : DialogPopup
    {
        public Button CloseButton, NotAvailableButton, PurchaseButton;
        public MyText Description;
        public Image ImageWithStandMan;
        public MyText PreviousPurchasesLabel;
        private string CharacterId;
        private CharactersProvider CharactersProvider;
        private Character _character;
        private State _state;
        private int CardCost;
        private TeamContentProvider _teamContentProvider;
        private bool _isCurrent;

        private enum State
        {
            None, NotAvailable, Forbidden, Allowed,
        }

        public void ConfigureWith(CharactersProvider charactersProvider,
                                  TeamContentProvider teamContentProvider,
                                  string characterId)
        {
            CharacterId = characterId;
            CharactersProvider = charactersProvider;
            this._teamContentProvider = teamContentProvider;
            // The info provides the Current flag, which selects the sprite and is passed to the
            // next dialog, and the PreviousPurchases count shown in the label.
            var info = CharactersProvider.CardDublicatesInfo(characterId);
            _character = _teamContentProvider.Team.Characters[characterId];
            _isCurrent = info.Current;
            ImageWithStandMan.sprite = _character.GetMenCutterSprite(_isCurrent);
            var cost = CharactersProvider.CardDublicatesCost(CharacterId);
            // A null cost marks the card as not available. The description shows localised red
            // text instead of a price.
            if (!cost.HasValue)
            {
                Description.WI = true;
                Description.VF("characters.notavailable.button");
                Description.color = Color.red;
                _state = State.NotAvailable;
            }
            else
            {
                CardCost = cost.Value;
                UpdateState();
            }
            PreviousPurchasesLabel.VF(new EQF("dialog.buyduplicate.previouspurchases", info.PreviousPurchases));
        }

        private void UpdateState()
        {
            // Once the state is NotAvailable, UpdateState returns before changing anything, so
            // later currency events never replace the text.
            if (_state == State.NotAvailable)
            {
                return;
            }
            Description.SI = CardCost.ToHumanRepresentation();
            // The check is inclusive: 50 gems against a cost of 50 gives Allowed, while 49 gives
            // Forbidden and red text.
            if (CharactersProvider.Gems >= CardCost)
            {
                Description.color = Color.white;
                _state = State.Allowed;
            }
            else
            {
                Description.color = Color.red;
                _state = State.Forbidden;
            }
        }

        #region Unity lifecycle

        [UsedImplicitly] private void OnEnable()
        {
            OnEnable_();
            // If the popup is enabled before ConfigureWith runs, the provider is fetched from the
            // Registry so that the subscription below has a target.
            if ((CharactersProvider == null))
            {
                CharactersProvider = Registry.Get<CharactersProvider>();
            }
            // OnDisable removes this handler, so each enable and disable pair leaves exactly one
            // subscription at most.
            CharactersProvider.CurrenciesChanged += OnCurrenciesChanged;
            UpdateState();
        }

        private void OnCurrenciesChanged()
        {
            UpdateState();
        }

        [UsedImplicitly] private void OnDisable()
        {
            OnDisable_();
            CharactersProvider.CurrenciesChanged -= OnCurrenciesChanged;
        }

        private void OnEnable_()
        {
            CloseButton.onClick.AddListener(OnCloseClicked);
            NotAvailableButton.onClick.AddListener(OnNotAvailableButtonClicked);
            PurchaseButton.onClick.AddListener(OnBuyCharacterFromGemsClicked);
        }

        private void OnDisable_()
        {
            CloseButton.onClick.RemoveAllListeners();
            NotAvailableButton.onClick.RemoveAllListeners();
            PurchaseButton.onClick.RemoveAllListeners();
        }

        #endregion

        private void OnCloseClicked()
        {
            Sounds.Play(SoundType.Tap);
            PopupsAndSlidersOpener.ClosePopup();
        }

        /// <summary>
        /// Behaves exactly like the close button.
        /// </summary>
        private void OnNotAvailableButtonClicked()
        {
            Sounds.Play(SoundType.Tap);
            PopupsAndSlidersOpener.ClosePopup();
        }

        private void OnBuyCharacterFromGemsClicked()
        {
            Sounds.Play(SoundType.Tap);
            switch (_state)
            {
                case State.NotAvailable:
                    break;

                case State.Forbidden:
                    PopupsAndSlidersOpener.BackToShopSection(ShopView.ShopSection.Currency);
                    break;

                case State.Allowed:
                    // Gems are checked again at the moment of purchase; if there are not enough,
                    // the click does nothing. After buying, the popup closes and the cost is shown
                    // as a deduction label with no flight. The duplicate dialog then opens and the
                    // character's cell is flashed.
                    if (CharactersProvider.HasEnoughGems(CharacterId))
                    {
                        PopupsAndSlidersOpener.TeamContentProvider.CharactersRepository.PurchaseCharacter(CharacterId, true);
                        PopupsAndSlidersOpener.ClosePopup();
                        PopupsAndSlidersOpener.Fireworks.AppendMoney(CardCost, null);
                        PopupsAndSlidersOpener.Show(DialogManager.NewDuplicateDialog(TeamContent.Team.Characters[CharacterId], true), 0.5f, _isCurrent);
                        PopupsAndSlidersOpener.TeamContentProvider.FlashCell(CharacterId, 0.75f);
                    }
                    break;
            }
        }
    }
}
