/*
 * Drives the lottery screen as an XTA view: it shows or hides the IG panel, hands lottery products
 * to it, and turns a product id into a purchase. QQI uses the shop context to choose between a
 * direct buy, a gem-priced step through WW.QUF, or a not-enough-gems prompt. Each of its buys goes
 * through RunWithRewards, which records the heroes and troops the shop reports and passes them to
 * WW. YMA ends by calling OMA, which, only in status LTA.KA, points a tutorial arrow at IG.PF for
 * a matching recommendation.
 */
using System;
using System.Collections.Generic;
using GameLogic.Shop;
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class GEF : XTA, ZWF
    {
        [UsedImplicitly, SerializeField]
        private TEF IG;

        [SXF]
        private ALA shop;

        [SXF]
        private OWA game;

        [SXF]
        private CTF recommendations;

        public override string LA
        {
            get { return "LotteryView"; }
        }

        public override GameObject XMA
        {
            get { return IG.gameObject; }
        }

        public override bool LMA
        {
            get { return true; }
        }

        public ShopConfig LQI
        {
            get { return game.PA.Shop; }
        }

        public void ECF (LotteryProduct slot)
        {
            // IG is passed by reference, so whatever NHF leaves in the field is the panel that BF
            // configures.
            NHF (ref IG);
            IG.BF (slot, this, shop.RXF, shop.RXF.PA, game);
        }

        public override void GMA ()
        {
            XMA.SetActive (true);
        }

        public override void QMA ()
        {
            XMA.SetActive (false);
            IG.VF ();
        }

        public override void YMA ()
        {
            IG.MF ();
            IG.ZF.PA (true);
            OMA ();
        }

        public override void BMA(bool a)
        {
            base.BMA(a);
            // BMA and YMA pass false and true to IG.ZF.PA.
            IG.ZF.PA(false);
        }

        public void ZNF()
        {
            WW.YWF(null);
        }

        public void GQI()
        {
            WW.ASF(TabType.ShopGems);
        }

        public void QQI(string a)
        {
            ShopCatalogueSettings lottery = game.PA.Shop.Lottery;
            BEI shopContext = shop.RXF.FF;

            // The magic lottery takes its own purchase path whenever shopContext.FreeMagicLotteryAvailable is set,
            // without the result check below.
            if (a == lottery.MagicLotteryProductId && shopContext.FreeMagicLotteryAvailable)
            {
                RunWithRewards(() => shop.TXF());
                return;
            }

            // Results other than Ok and NotEnoughGems fall to default, so neither a purchase nor a
            // prompt follows.
            switch (shopContext.CanPurchase(a))
            {
                case OperationResult.Ok:
                    if (shopContext.CanPayWithCurrency(a) || shopContext.IsFreeByTutorial(a))
                    {
                        RunWithRewards(() => shop.WXF(a, (HeroDefinition) null, 0));
                    }
                    else
                    {
                        // The purchase is wrapped in a callback, so it runs only if WW.QUF invokes
                        // it.
                        WW.QUF(shopContext.GetGemPrice(a), () => RunWithRewards(() => shop.WXF(a, (HeroDefinition)null, 0)));
                    }
                    break;
                case OperationResult.NotEnoughGems:
                    WW.STF();
                    break;
                default:
                    break;
            }
        }

        private void RunWithRewards(Action a)
        {
            var items = new List<CatalogueEntity>();
            var heroes = new List<HeroDefinition>();

            Action<GMF> addHero = (d) =>
            {
                items.Add(new CatalogueEntity { Id = d.HA.Id, Type = EntityType.Hero, Amount = 1});
                heroes.Add(d.HA);
            };

            Action<TroopAddedEvent> addTroop = (t) =>
            {
                items.Add(new CatalogueEntity { Id = t.SA.Id, Type = EntityType.Troop, Amount = 1});
            };

            // Handlers are attached only around GVN.I, so only heroes and troops reported before
            // that call returns are collected. The same delegate instances are removed afterwards.
            // For example, one hero and two troops give three items and one hero.
            shop.CQ += addHero;
            shop.SQ += addTroop;

            GVN.I(a);

            shop.CQ -= addHero;
            shop.SQ -= addTroop;

            // ESF is deferred into the JSF callback and then receives the same two lists.
            WW.JSF(items, () => WW.ESF(items, heroes));
        }

        public void NQI(string a)
        {
            THA.SA(a, game, WW);
        }

        public void PQI(string a)
        {
            THA.WA(a, game, WW);
        }

        public void OMA ()
        {
            // Any status other than LTA.KA leaves the tutorial arrow untouched.
            if (Status != LTA.KA)
                return;

            var recommended = recommendations.PFJ;

            if (recommended == null)
            {
                // With no recommendation, AWF is called and no arrow is placed.
                WW.AWF ();
                return;
            }

            var id = recommended.Id;

            switch (id)
            {
                case "troops_free_summon":
                    // For the free troop summon, II runs before the arrow is placed, and the arrow
                    // carries text looked up from the recommendation id. The two start summons get
                    // an arrow without text, anchored mid-center, and any other id gets no arrow.
                    IG.II();
                    WW.BSF(IG.PF, OnTutorialArrowClicked, ArrowPosition.Up, EQF.RA(JQF.PJ(id)), TextAnchor.UpperCenter, true, true);
                    break;
                case "summon_hero_start":
                case "summon_great_start":
                    WW.BSF(IG.PF, OnTutorialArrowClicked, ArrowPosition.Up, null, TextAnchor.MiddleCenter, true, true);
                    break;
            }
        }

        private void OnTutorialArrowClicked ()
        {
            WW.KWF ();
            // A click on the arrow calls KWF, then passes false to the recommendations' EIJ.
            recommendations.EIJ (false);
        }
    }
}
