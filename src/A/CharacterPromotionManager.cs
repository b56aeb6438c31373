/*
 * Picks and tracks a timed promotion for one character offer across two store products, saving it
 * in PlayerPrefs. OnDependenciesReady, the callback given to JZY.ZO in Awake, subscribes
 * OnCharacterUnlocked to player.YY and OnProductsLoaded to purchases.RO. It then waits for
 * player.DA and server time sync before Load restores the saved promotion or picks one. Update
 * re-picks once the window of config VO seconds after LastRefreshTime runs out, and character
 * unlocks can end the promotion early. Offers come from each product's CY list in config, one
 * drawn uniformly from both filtered lists.
 */
namespace A
{
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public sealed class CharacterPromotionManager : MonoBehaviour
    {
        private NMO player;
        private TJO config;
        private NJO purchases;
        private HWO screens;
        private bool initialized;
        /// <summary>
        /// Static scratch lists, shared by all instances and cleared on each CollectOffers call.
        /// </summary>
        private static readonly List<SXO> FirstProductOffers = new List<SXO>();
        private static readonly List<SXO> SecondProductOffers = new List<SXO>();
        /// <summary>
        /// Null until Load reads saved data or RefreshPromotion picks an offer, and again after
        /// Reset.
        /// </summary>
        public PromotionData Promotion;
        private bool firstProductAvailable;
        private bool secondProductAvailable;
        public static string Tag;
        public static string SecondTag;
        public static string ThirdTag;
        public static int Counter;

        public bool IsPromotionAvailable
        {
            get
            {
                // Needs an active promotion whose ProductType, 1 or 2, matches a product flagged
                // in OnProductsLoaded.
                return (((this.Promotion != null) && this.Promotion.Active) && (((this.Promotion.ProductType == 1) && this.firstProductAvailable) || ((this.Promotion.ProductType == 2) && this.secondProductAvailable)));
            }
        }

        public bool IsPurchaseInProgress
        {
            get
            {
                return this.purchases.PurchaseInProgress;
            }
        }

        public bool ShouldShowPanel
        {
            get
            {
                // True when over 14400 seconds (4 hours) have passed since the panel was last
                // shown and over a minute remains; it reads Promotion directly, so one must exist.
                return (((this.player.NA() - this.Promotion.LastPanelShownTime) > 14400L) && (this.GetRemainingSeconds() > 60));
            }
        }

        public bool WasPanelShown
        {
            get
            {
                // RefreshPromotion sets this back to 0 for each new offer.
                return (this.Promotion.LastPanelShownTime > 0L);
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            JZY.ZO<CharacterPromotionManager>(this, new Action(this.OnDependenciesReady), new XZY[] { XZY.ZO<NMO>(new Action<NMO>(this.SetPlayer)), XZY.ZO<TJO>(new Action<TJO>(this.SetConfig)), XZY.ZO<NJO>(new Action<NJO>(this.SetPurchases)), XZY.ZO<HWO>(new Action<HWO>(this.SetScreens)) });
        }

        private void OnDependenciesReady()
        {
            this.player.YY += new Action<string>(this.OnCharacterUnlocked);
            this.purchases.RO += new Action(this.OnProductsLoaded);
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForInitialization());
        }

        public void Reset()
        {
            // The next Load reads PlayerPrefs again, so a stored promotion is restored if one
            // exists.
            this.Promotion = null;
            this.initialized = false;
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForInitialization());
        }

        [UsedImplicitly]
        private void Update()
        {
            // Nothing happens until initialized, with at least one promo product loaded and both
            // screens.YY flags QP and EP true.
            if (!this.initialized || ((!this.firstProductAvailable && !this.secondProductAvailable) || (!this.screens.YY.QP || !this.screens.YY.EP)))
            {
                return;
            }
            // GetRemainingSeconds returns 0 with no promotion, so this also creates the first one.
            if (this.GetRemainingSeconds() <= 0)
            {
                this.RefreshPromotion();
            }
        }

        private IEnumerator WaitForInitialization()
        {
            while (!this.player.DA || !this.player.ServerTimeSynced)
            {
                yield return null;
            }
            this.initialized = true;
            this.Load();
        }

        public void Purchase()
        {
            string iD;
            // ProductType 2 uses the second product id; every other value falls back to the first.
            if (this.Promotion.ProductType == 2)
            {
                iD = "com.ixlavex.roperunner.characterpromo2";
            }
            else
            {
                iD = "com.ixlavex.roperunner.characterpromo";
            }
            string productId = iD;
            DXO product = this.config.CO.MO[productId];
            // The promotion's payload id is sent with the product so the purchase is tied to this
            // offer.
            this.purchases.PY(product, this.Promotion.PayloadId);
        }

        private void RefreshPromotion()
        {
            // Below XY 2 the promotion stays unchanged, and Update calls here again on later
            // frames while the time is up.
            if (this.player.XY >= 2)
            {
                this.CollectOffers(FirstProductOffers, "com.ixlavex.roperunner.characterpromo");
                this.CollectOffers(SecondProductOffers, "com.ixlavex.roperunner.characterpromo2");
                int count = FirstProductOffers.Count;
                if ((count == 0) && (SecondProductOffers.Count == 0))
                {
                    // With no eligible offer the current promotion is switched off, not removed.
                    if (this.Promotion != null)
                    {
                        this.Promotion.Active = false;
                    }
                    return;
                }
                int total = count + SecondProductOffers.Count;
                // Range excludes its upper bound, so each offer is equally likely: with 3 first
                // and 2 second offers, 0 to 2 pick a first offer and 3 or 4 pick
                // SecondProductOffers[0] or [1].
                int index = UnityEngine.Random.Range(0, total);
                SXO offer;
                int productType;
                if (index >= count)
                {
                    productType = 2;
                    offer = SecondProductOffers[index - count];
                }
                else
                {
                    productType = 1;
                    offer = FirstProductOffers[index];
                }
                // Computed before any field changes, because it reads the old LastRefreshTime.
                long refreshTime = this.GetRefreshTime();
                if (this.Promotion == null)
                {
                    this.Promotion = new PromotionData();
                }
                this.Promotion.LastRefreshTime = refreshTime;
                this.Promotion.PayloadId = offer.Z;
                // ZO[1] feeds the character fields and ZO[0] the coin product id; CollectOffers
                // keeps only offers with more than one entry.
                this.Promotion.CharacterId = offer.ZO[1].I;
                this.Promotion.CharacterProductId = offer.ZO[1].Z;
                this.Promotion.CoinProductId = offer.ZO[0].Z;
                this.Promotion.LastPanelShownTime = 0L;
                this.Promotion.Active = true;
                this.Promotion.ProductType = productType;
            }
        }

        private void CollectOffers(List<SXO> list, string productId)
        {
            list.Clear();
            List<SXO> offers = this.config.CO.MO[productId].CY;
            // Skipping the current payload makes a refresh choose a different offer.
            string currentPayloadId = this.Promotion != null ? this.Promotion.PayloadId : null;
            for (int k = 0; k < offers.Count; k++)
            {
                SXO item = offers[k];
                // Also skips offers whose character id, ZO[1].I, passes player.SP.
                if (((item.Z != currentPayloadId) && (item.ZO.Count > 1)) && !this.player.SP(item.ZO[1].I))
                {
                    list.Add(item);
                }
            }
        }

        private void OnCharacterUnlocked(string characterId)
        {
            if (this.initialized && (this.Promotion != null))
            {
                // Unlocking the promoted character ends the promotion; any other unlock ends it
                // only if no eligible offer is left.
                if (characterId == this.Promotion.CharacterId)
                {
                    this.Promotion.Active = false;
                }
                else
                {
                    this.CollectOffers(FirstProductOffers, "com.ixlavex.roperunner.characterpromo");
                    this.CollectOffers(SecondProductOffers, "com.ixlavex.roperunner.characterpromo2");
                    if ((FirstProductOffers.Count == 0) && (SecondProductOffers.Count == 0))
                    {
                        this.Promotion.Active = false;
                    }
                }
            }
        }

        public int GetRemainingSeconds()
        {
            if (this.Promotion == null)
            {
                return 0;
            }
            // Example: VO 86400, LastRefreshTime 1000 and NA() 50000 give 37400 seconds left.
            long endTime = this.config.CO.VO + this.Promotion.LastRefreshTime;
            return Mathf.Max(0, (int) (endTime - this.player.NA()));
        }

        private long GetRefreshTime()
        {
            if (this.Promotion == null)
            {
                return this.player.NA();
            }
            // Keeps refresh times on the VO grid after long gaps: with VO 100, last refresh 1000
            // and now 1250, elapsed 250 leaves remainder 50 and returns 1200. While elapsed is at
            // most VO it returns now.
            long elapsed = this.player.NA() - this.Promotion.LastRefreshTime;
            long remainder = 0L;
            if (elapsed > this.config.CO.VO)
            {
                remainder = elapsed % this.config.CO.VO;
            }
            return this.player.NA() - remainder;
        }

        private void Load()
        {
            string json = PlayerPrefs.GetString("characterPromoData");
            DZY dzy = new DZY(json, -2, false, false);
            // When dzy.YY is set, a new promotion is picked instead of being read.
            if (dzy.YY)
            {
                this.RefreshPromotion();
            }
            else
            {
                this.Promotion = new PromotionData(dzy);
            }
        }

        public void Save()
        {
            // Writes nothing before initialization or while no promotion exists.
            if (this.initialized && (this.Promotion != null))
            {
                PlayerPrefs.SetString("characterPromoData", this.Promotion.Serialize().ToString());
            }
        }

        public void MarkPanelShown()
        {
            if (this.Promotion != null)
            {
                this.Promotion.LastPanelShownTime = this.player.NA();
            }
        }

        private void SetPlayer(NMO value)
        {
            this.player = value;
        }

        private void SetConfig(TJO value)
        {
            this.config = value;
        }

        private void SetPurchases(NJO value)
        {
            this.purchases = value;
        }

        private void SetScreens(HWO value)
        {
            this.screens = value;
        }

        private void OnProductsLoaded()
        {
            // Each flag follows whether purchases.GO lists a product whose CO equals that id.
            this.firstProductAvailable = this.purchases.GO.Any<DXO>(product => product.CO == "com.ixlavex.roperunner.characterpromo");
            this.secondProductAvailable = this.purchases.GO.Any<DXO>(product => product.CO == "com.ixlavex.roperunner.characterpromo2");
        }

        public sealed class PromotionData
        {
            public long LastRefreshTime;
            public string PayloadId;
            public string CharacterId;
            public string CharacterProductId;
            public string CoinProductId;
            public long LastPanelShownTime;
            public bool Active;
            /// <summary>
            /// Starts at 1, the first product.
            /// </summary>
            public int ProductType = 1;

            public PromotionData()
            {
            }

            public PromotionData(DZY data)
            {
                // Keys match the ones Serialize writes.
                data.WY(ref this.PayloadId, "payloadId", null);
                data.WY(ref this.CharacterId, "characterId", null);
                data.WY(ref this.CharacterProductId, "characterProductId", null);
                data.WY(ref this.CoinProductId, "coinProductId", null);
                data.WY(ref this.LastRefreshTime, "lastRefreshTime", null);
                data.WY(ref this.LastPanelShownTime, "lastPanelShownTime", null);
                data.WY(ref this.Active, "active", null);
                data.WY(ref this.ProductType, "productType", null);
            }

            public DZY Serialize()
            {
                DZY dzy = new DZY();
                dzy.DY("payloadId", this.PayloadId);
                dzy.DY("characterId", this.CharacterId);
                dzy.DY("characterProductId", this.CharacterProductId);
                dzy.DY("coinProductId", this.CoinProductId);
                dzy.DY("lastRefreshTime", this.LastRefreshTime);
                dzy.DY("lastPanelShownTime", this.LastPanelShownTime);
                dzy.DY("active", this.Active);
                dzy.DY("productType", this.ProductType);
                return dzy;
            }
        }
    }
}
