/*
 * Offer popup built on DKD. TW stores the player, game data and offer, and fills the labels from
 * two entries of gameData.FD.RD. Update then refreshes the remaining-time label every frame and
 * calls MN.MV while player.TE() is 0. ND and VD run the base SW, and SD plays a sound and calls
 * offer.ZD. TW and the base PW must both have run before the popup is enabled, since Update and
 * the handlers use their fields.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace A
{
    public sealed class PGD : DKD
    {
        public Button ND;
        public Button VD;
        public Button SD;
        public MNN VN;
        public MNN BN;
        public MNN ZD;
        public MNN EN;
        public MNN PD;
        public GameObject CD;
        private USD player;
        private GUD gameData;
        private LPD offer;

        [UsedImplicitly]
        private void OnEnable()
        {
            this.AddListeners();
        }

        [UsedImplicitly]
        private void OnDisable()
        {
            this.RemoveListeners();
        }

        [UsedImplicitly]
        private void Update()
        {
            // No change check here, and MN.MV runs on every frame in which TE() equals 0, not just
            // the first.
            this.PD.EN("offer.ends.label", OHD.PN(this.player.TE()));
            this.CD.SetActive(this.offer.get_AD());
            if (this.player.TE() != 0)
            {
                return;
            }

            this.MN.MV();
        }

        private void AddListeners()
        {
            this.ND.onClick.AddListener(new UnityAction(this.SW));
            this.VD.onClick.AddListener(new UnityAction(this.SW));
            this.SD.onClick.AddListener(new UnityAction(this.OnPurchaseClicked));
        }

        private void RemoveListeners()
        {
            this.ND.onClick.RemoveAllListeners();
            this.VD.onClick.RemoveAllListeners();
            this.SD.onClick.RemoveAllListeners();
        }

        private void PurchaseOffer()
        {
            this.offer.ZD();
        }

        public void TW(GUD gameData, USD player, LPD offer)
        {
            this.player = player;
            this.gameData = gameData;
            this.offer = offer;
            ARD promo = this.gameData.FD.RD["com.ixlavex.roperunner.coinpromo"];
            ARD reference = this.gameData.FD.RD["com.ixlavex.roperunner.coinstier1b"];
            int multiplier = 0;
            // The discount is shown rounded to tens: 66.7 gives RoundToInt(6.67) = 7, displayed as
            // "70".
            float discount = this.CalculateDiscount(promo, reference, out multiplier);
            // The multiplier is passed times 100, so a multiplier of 3 is passed as 300.
            this.VN.EN("coinpromo.subtitle", multiplier * 100);
            this.BN.EN("coinpromo.discount.label", Mathf.RoundToInt(discount / 10f) + "0");
            this.ZD.EN("coinpromo.amount.label", OHD.GN(promo.KD));
            this.EN.EN("coinpromo.price.label", promo.get_KN());
        }

        /// <summary>
        /// The reference entry sets the regular coins per price unit. Reference 1000 coins for 2
        /// gives 500 per unit. A promo of 3000 coins for 2 is then worth 1000 at that rate, so the
        /// multiplier is 3; the cast truncates, so 2500 coins would give 2. The regular price is 6,
        /// and the discount is (1 − 2/6)·100 ≈ 66.7.
        /// </summary>
        private float CalculateDiscount(ARD promo, ARD reference, out int multiplier)
        {
            double coinsPerPrice = (double) reference.KD / (double) reference.get_PN().VD;
            double promoValue = (double) promo.get_PN().VD * coinsPerPrice;
            multiplier = (int) ((double) promo.KD / promoValue);
            double regularPrice = (double) promo.KD / coinsPerPrice;
            return (float) ((1.0 - (double) promo.get_PN().VD / regularPrice) * 100.0);
        }

        private void OnPurchaseClicked()
        {
            this.XN.JD(SoundType.FN);
            this.PurchaseOffer();
        }
    }
}
