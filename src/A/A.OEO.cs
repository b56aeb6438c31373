namespace A
{
    using JetBrains.Annotations;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.UI;

    public sealed class OEO : CIO
    {
        public Button ZO;
        public Button YO;
        public Button DO;
        public Image UO;
        public TOY TO;
        public TOY QO;
        public GameObject[] MO;
        public GameObject NY;
        public YNY BO;
        public Sprite AY;
        public Sprite VY;
        public Sprite DY;
        public Sprite GY;
        public Sprite SY;
        public Sprite LY;
        public Sprite RY;
        public Sprite HY;
        public Sprite WY;
        public Color KY;
        public Color JY;
        public Color XY;
        public Color FY;
        public Color UY;
        public Color TY;
        public Color QY;
        public Color MY;
        public Color BY;
        public Image EO;
        public YNY Z;
        public YNY IO;
        public YNY CY;
        public YNY OY;
        public YNY YY;
        public YNY ZY;
        public YNY PY;
        /// <summary>
        /// Set by XV. Update reads it every frame, so XV has to run before the object is enabled.
        /// </summary>
        private VQO offer;

        [UsedImplicitlyAttribute]
        private void OnEnable()
        {
            this.AddListeners();
            TBO.YO(this.DO);
        }

        [UsedImplicitlyAttribute]
        private void OnDisable()
        {
            this.RemoveListeners();
        }

        [UsedImplicitlyAttribute]
        private void Update()
        {
            this.PY.PY("offer.ends.label", UUO.FY(this.offer.IO()));
            this.NY.SetActive(this.offer.KO);
        }

        private void AddListeners()
        {
            this.ZO.onClick.AddListener(new UnityAction(this.DD));
            this.YO.onClick.AddListener(new UnityAction(this.DD));
            this.DO.onClick.AddListener(new UnityAction(this.OnBuyClicked));
        }

        private void RemoveListeners()
        {
            this.ZO.onClick.RemoveAllListeners();
            this.YO.onClick.RemoveAllListeners();
            this.DO.onClick.RemoveAllListeners();
        }

        public void XV(VQO offer, TJO gameData)
        {
            this.offer = offer;
            VQO.NQO promo = offer.VO;
            // promo.NO picks between two bundle product ids: 2 selects the second, and any other
            // value selects the first.
            DXO bundleProduct = gameData.CO.MO[(promo.NO == 2) ? "com.ixlavex.roperunner.characterpromo2" : "com.ixlavex.roperunner.characterpromo"];
            SJO character = gameData.CO.LO.YO(promo.CO);
            DXO firstProduct = gameData.CO.MO[promo.OO];
            DXO secondProduct = gameData.CO.MO[promo.YO];
            this.ApplyColorScheme(character.LO);
            this.BO.PY("characterpromo.speech." + character.CO);
            this.UO.sprite = character.QY(false);
            this.TO.DO(character.AO, 0, false);
            this.QO.DO(character.PO, 0, false);
            for (int i = 0; i < this.MO.Length; i++)
            {
                // Activates the first character.OO entries of MO and hides the rest; for example,
                // OO 3 with five entries shows indices 0 to 2.
                this.MO[i].SetActive(i < character.OO);
            }
            this.YY.AY = firstProduct.ZZ;
            this.ZY.AY = secondProduct.ZZ;
            this.OY.AY = bundleProduct.ZZ;
            // The bonus label shows secondProduct.EO formatted by UUO.TY, with a leading plus.
            this.IO.AY = "+" + UUO.TY(secondProduct.EO);
            // separatePrice is the sum of the two single products' IY.ZO values. The discount is
            // how far the bundle's IY.ZO falls below that sum, expressed as a percentage.
            double separatePrice = firstProduct.IY.ZO + secondProduct.IY.ZO;
            double discountPercent = (1.0 - (bundleProduct.IY.ZO / separatePrice)) * 100.0;
            // Rounds the percentage to tens by rounding percent / 10 and appending a zero. A
            // bundle at 3 against a sum of 5 gives 40 and shows 40; 36 gives 3.6, which rounds to
            // 4 and also shows 40.
            this.CY.PY("characterpromo.discount.label", Mathf.RoundToInt((float) (((float) discountPercent) / 10f)) + "0");
        }

        /// <summary>
        /// Each of the nine schemes sets the EO sprite and the Z colour from its own pair of
        /// serialized fields. A value outside these cases leaves both as they were.
        /// </summary>
        private void ApplyColorScheme(CharacterPromoColorScheme scheme)
        {
            switch (scheme)
            {
                case CharacterPromoColorScheme.Z:
                {
                    this.EO.sprite = this.AY;
                    this.Z.color = this.KY;
                    break;
                }
                case CharacterPromoColorScheme.I:
                {
                    this.EO.sprite = this.VY;
                    this.Z.color = this.JY;
                    break;
                }
                case CharacterPromoColorScheme.CO:
                {
                    this.EO.sprite = this.DY;
                    this.Z.color = this.XY;
                    break;
                }
                case CharacterPromoColorScheme.OO:
                {
                    this.EO.sprite = this.GY;
                    this.Z.color = this.FY;
                    break;
                }
                case CharacterPromoColorScheme.YO:
                {
                    this.EO.sprite = this.SY;
                    this.Z.color = this.UY;
                    break;
                }
                case CharacterPromoColorScheme.ZO:
                {
                    this.EO.sprite = this.LY;
                    this.Z.color = this.TY;
                    break;
                }
                case CharacterPromoColorScheme.PO:
                {
                    this.EO.sprite = this.RY;
                    this.Z.color = this.QY;
                    break;
                }
                case CharacterPromoColorScheme.NO:
                {
                    this.EO.sprite = this.HY;
                    this.Z.color = this.MY;
                    break;
                }
                case CharacterPromoColorScheme.AO:
                {
                    this.EO.sprite = this.WY;
                    this.Z.color = this.BY;
                    break;
                }
            }
        }

        [ContextMenu("TestColorSchemes")]
        private void TestColorSchemes()
        {
            this.ApplyColorScheme(CharacterPromoColorScheme.I);
        }

        private void OnBuyClicked()
        {
            TBO.CO(this.DO);
            this.NZ.XO(SoundType.Tap);
            this.offer.QO();
        }
    }
}
