/*
 * Shows a confirmation dialog for buying another copy of a character that has been bought before.
 * XV must run first: it stores the shop, game data and character id, shows the character's sprite
 * and the purchase-count label, and fetches the duplicate price. While enabled, the dialog listens
 * to the shop's UO event and recolours the price each time it fires. The buy button acts on
 * whichever State that refresh last set.
 */
namespace A
{
    using JetBrains.Annotations;
    using System;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public sealed class BBO : CIO
    {
        public Button VO;
        public Button ZO;
        public Button DO;
        public YNY GO;
        public Image SO;
        public YNY LO;
        private string characterId;
        private NMO shop;
        private SJO character;
        /// <summary>
        /// Starts as None until XV runs; once set to Unavailable it stays there, because
        /// RefreshPriceState never leaves that state.
        /// </summary>
        private State state;
        private int price;
        private TJO gameData;
        private bool useAlternateSprite;

        public void XV(NMO shop, TJO gameData, string characterId)
        {
            this.characterId = characterId;
            this.shop = shop;
            this.gameData = gameData;
            PQO purchaseInfo = this.shop.HP(characterId);
            this.character = this.gameData.CO.LO.YO(characterId);
            this.useAlternateSprite = purchaseInfo.ZO;
            this.SO.sprite = this.character.QY(this.useAlternateSprite);
            // A null price means no duplicate can be bought; the price button then shows a red
            // not-available label and the Unavailable state.
            int? duplicatePrice = this.shop.RA(this.characterId);
            if (!duplicatePrice.HasValue)
            {
                this.GO.VY = true;
                this.GO.PY("characters.notavailable.button");
                this.GO.color = Color.red;
                this.state = State.Unavailable;
            }
            else
            {
                this.price = duplicatePrice.Value;
                this.RefreshPriceState();
            }
            // The label key is formatted through TUO with purchaseInfo.CO as its argument.
            this.LO.PY(new TUO("dialog.buyduplicate.previouspurchases", purchaseInfo.CO));
        }

        /// <summary>
        /// Sets the price text, then picks white or red by comparing the shop's KY with the price.
        /// For example, KY 500 against price 300 gives Affordable, and KY 200 gives
        /// NotEnoughCurrency; equal values count as affordable.
        /// </summary>
        private void RefreshPriceState()
        {
            if (this.state != State.Unavailable)
            {
                this.GO.AY = UUO.TY(this.price);
                if (this.shop.KY >= this.price)
                {
                    this.GO.color = Color.white;
                    this.state = State.Affordable;
                }
                else
                {
                    this.GO.color = Color.red;
                    this.state = State.NotEnoughCurrency;
                }
            }
        }

        [UsedImplicitly]
        private void OnEnable()
        {
            this.AddListeners();
            // OnEnable can run before XV, so the shop is looked up through JZY.CO when XV has not
            // set it yet.
            if (this.shop == null)
            {
                this.shop = JZY.CO<NMO>();
            }
            // Subscribing here and unsubscribing in OnDisable keeps the price colour current while
            // the dialog is visible. Removal works because delegates built from the same instance
            // and method compare equal.
            this.shop.UO += new Action(this.OnShopChanged);
            this.RefreshPriceState();
        }

        private void OnShopChanged()
        {
            this.RefreshPriceState();
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            this.RemoveListeners();
            this.shop.UO -= new Action(this.OnShopChanged);
        }

        private void AddListeners()
        {
            this.VO.onClick.AddListener(new UnityAction(this.OnCloseClicked));
            this.ZO.onClick.AddListener(new UnityAction(this.OnCancelClicked));
            this.DO.onClick.AddListener(new UnityAction(this.OnBuyClicked));
        }

        private void RemoveListeners()
        {
            this.VO.onClick.RemoveAllListeners();
            this.ZO.onClick.RemoveAllListeners();
            this.DO.onClick.RemoveAllListeners();
        }

        private void OnCloseClicked()
        {
            this.NZ.JO(SoundType.Tap, null);
            this.AZ.BZ();
        }

        private void OnCancelClicked()
        {
            this.NZ.JO(SoundType.Tap, null);
            this.AZ.BZ();
        }

        private void OnBuyClicked()
        {
            this.NZ.JO(SoundType.Tap, null);
            // None and Unavailable match no case, so those states only play the tap sound.
            switch (this.state)
            {
                case State.NotEnoughCurrency:
                {
                    // Without enough KY, the buy button hands ShopSection.Z to AZ.EZ instead of
                    // buying.
                    this.AZ.EZ(WKO.ShopSection.Z);
                    break;
                }
                case State.Affordable:
                {
                    // The follow-up steps run only when LA returns true; a false result leaves the
                    // dialog open and changes nothing else.
                    if (this.shop.LA(this.characterId))
                    {
                        this.AZ.AO.ZO.UY(this.characterId, true);
                        this.AZ.BZ();
                        this.AZ.YO.UO(this.price, null);
                        this.AZ.VZ(AKO.ZO(this.VZ.CO.LO.YO(this.characterId), true), 0.5f, this.useAlternateSprite);
                        this.AZ.AO.RN(this.characterId, 0.75f);
                    }
                    break;
                }
            }
        }

        private enum State
        {
            None,
            Unavailable,
            NotEnoughCurrency,
            Affordable
        }
    }
}
