/*
 * Manages a coin promotion store product. OnDependenciesReady, the JZY.ZO callback, listens on
 * purchases.RO to learn whether the product is loaded, and a coroutine sets initialized once
 * player.ServerTimeSynced is true. TryStartPromotion calls player.YP when four things hold: the
 * product is loaded, player.YA() is not positive, player.ZP() is true and the coin threshold is
 * not reached. IsActive holds while YA() is positive and player.CZ is false.
 */
namespace A
{
    using JetBrains.Annotations;
    using System;
    using System.Collections;
    using System.Linq;
    using UnityEngine;

    public sealed class CoinPromotionManager : MonoBehaviour
    {
        private NMO player;
        private TJO config;
        private NJO purchases;
        private bool productAvailable;
        private bool initialized;
        public static string Tag;
        public static string SecondTag;
        private long timestamp;

        public bool IsActive
        {
            get
            {
                return ((this.initialized && this.productAvailable) && ((this.player.YA() > 0) && !this.player.CZ));
            }
        }

        public bool IsPurchaseInProgress
        {
            get
            {
                return this.purchases.PurchaseInProgress;
            }
        }

        [UsedImplicitly]
        private void Awake()
        {
            JZY.ZO<CoinPromotionManager>(this, new Action(this.OnDependenciesReady), new XZY[] { XZY.ZO<NMO>(new Action<NMO>(this.SetPlayer)), XZY.ZO<TJO>(new Action<TJO>(this.SetConfig)), XZY.ZO<NJO>(new Action<NJO>(this.SetPurchases)) });
        }

        private void OnDependenciesReady()
        {
            this.purchases.RO += new Action(this.OnProductsLoaded);
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForServerTime());
        }

        public void Reset()
        {
            this.initialized = false;
            base.StopAllCoroutines();
            base.StartCoroutine(this.WaitForServerTime());
        }

        private IEnumerator WaitForServerTime()
        {
            // Unlike the other managers here, this waits only for server time, not for player.DA.
            while (!this.player.ServerTimeSynced)
            {
                yield return null;
            }
            this.initialized = true;
        }

        public void TryStartPromotion()
        {
            if (this.initialized && this.productAvailable)
            {
                if (this.player.YA() <= 0)
                {
                    if (this.player.ZP() && !this.HasReachedCoinThreshold())
                    {
                        this.player.YP();
                    }
                }
            }
        }

        private bool HasReachedCoinThreshold()
        {
            // Takes the config tiers with DY at most player.XY, keeps the one with the largest DY
            // and compares its VY to player.KY. Tiers at DY 1, 5 and 10 with XY 7 pick the DY 5
            // tier. If no tier qualifies, Last throws InvalidOperationException.
            return (from tier in this.config.CO.SO.Values
                where tier.DY <= this.player.XY
                select tier).OrderBy(tier => tier.DY).Last<RXO>().VY <= this.player.KY;
        }

        public void Purchase()
        {
            DXO product = this.config.CO.MO["com.ixlavex.roperunner.coinpromo"];
            string tag = "default";
            // The purchase always carries the fixed payload "default".
            this.purchases.PY(product, tag);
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

        private void OnProductsLoaded()
        {
            // Availability follows whether purchases.GO lists a product with this id as CO.
            this.productAvailable = this.purchases.GO.Any<DXO>(product => product.CO == "com.ixlavex.roperunner.coinpromo");
        }
    }
}
