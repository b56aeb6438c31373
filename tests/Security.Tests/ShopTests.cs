using System.Collections.Generic;
using System.Linq;
using A;
using GameLogic;
using GameLogic.Battle;
using GameLogic.Shop;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Security.Tests.AllianceScreenTests;

namespace Security.Tests
{
    // The shop: a product paid in gems takes its price and gives the goods, a refill costs what is
    // missing from storage, and a real-money purchase goes to the store, which declines it unpaid.
    [Collection("HostLoop")]
    public class ShopTests
    {
        // The shipped configuration: 10 food per gem; food storage holds 2000 and the game starts
        // with 1000 food and, unless the test gives another amount, 150 gems.
        private static XNF Config(int gems = 150)
        {
            XNF config = GameServerTests.Config().Config.Logic;
            config.InitialGemAmount = gems;
            return config;
        }

        [Fact]
        public void AGemPurchaseTakesItsPriceAndGivesTheGoods()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(9));
            BEI shop = game.FF;

            // 1000 food are missing: 100 gems, half of that for the halfway refill.
            Assert.Equal(100, shop.GetGemPrice("refill_food"));
            Assert.Equal(50, shop.GetGemPrice("refill_food_half"));

            game.EI(new PurchaseProductOperation { ProductId = "refill_food" });
            Assert.Equal(50, game.Gems);
            Assert.Equal(2000, game.Food);

            // With storage full the refill gives nothing and cannot be bought.
            Assert.Equal(OperationResult.ItemUnavailable, shop.CanPurchase("refill_food"));
        }

        [Fact]
        public void ARefillBeyondTheGemsHeldOrTheStorageIsRefused()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(9));
            Assert.Equal(OperationResult.Ok, game.FF.CanRefillResource(ResourceType.Food, 1000));
            Assert.Equal(OperationResult.OutOfStorage, game.FF.CanRefillResource(ResourceType.Food, 1001));

            var poor = new HNF(Config(99), 1000L, UUF.FA(9));
            Assert.Equal(OperationResult.NotEnoughGems, poor.FF.CanPurchase("refill_food"));
            Assert.Equal(OperationResult.NotEnoughGems, poor.FF.CanRefillResource(ResourceType.Food, 995));
            Assert.Equal(99, poor.Gems);
        }

        [Fact]
        public void AnInAppPurchaseIsDeclinedByTheBillingStandIn()
        {
            HostLoop.Reset();
            SRA store = new GameObject("store").AddComponent<SRA>();
            int changes = 0;
            store.YA += () => changes++;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct("gems_small", UnityEngine.Purchasing.ProductType.Consumable);

            UnityPurchasing.Initialize(store, builder);
            Assert.True(store.QAF);
            Assert.NotNull(store.ZAF("gems_small"));
            Assert.Null(store.ZAF("no_such_product"));

            // The store answers unpaid: no purchase is applied (the store has no account to apply
            // it to) and the store is free for the next one.
            store.BAF("gems_small");
            Assert.False(store.LAF);
            Assert.Equal(3, changes);
        }

        [Fact]
        public void ASummonTakesItsPriceAndGivesADrawnTroop()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(9));
            int troops = game.AF.OwnedIdToTroopDefinitions.Count;

            game.EI(new PurchaseProductOperation { ProductId = "lottery_troop" });

            // The troop lottery draws one troop of rarity 1 for 30 gems.
            Assert.Equal(120, game.Gems);
            Assert.Equal(troops + 1, game.AF.OwnedIdToTroopDefinitions.Count);
            foreach (VMF troop in game.AF.OwnedIdToTroopDefinitions.Values)
            {
                Assert.Equal(1, game.Config.Battle.Troops[troop.TroopDefinition.Id].Rarity);
            }
        }

        [Fact]
        public void ARefillItemIsSpentAndFillsTheEnergy()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(9));
            game.JI("refill_energy_pve_full", 1);
            game.MF(-game.CF.AA());

            game.EI(new UseRefillItemOperation { ItemId = "refill_energy_pve_full" });
            Assert.Equal(game.CF.FA, game.CF.AA());
            Assert.Equal(0, game.InventoryState.Z("refill_energy_pve_full"));
            Assert.Throws<CNF>(() => game.EI(new UseRefillItemOperation { ItemId = "refill_energy_pve_full" }));
        }

        // One refill item used tells of one item spent.
        [Fact]
        public void ARefillItemUsedIsCountedOnce()
        {
            var game = new HNF(Config(), 1000L, UUF.FA(9));
            game.JI("refill_energy_pve_full", 2);
            game.MF(-game.CF.AA());
            game.OI();

            game.EI(new UseRefillItemOperation { ItemId = "refill_energy_pve_full" });
            Assert.Equal(-1, game.OI().OfType<GameLogic.Items.ItemCountChanged>().Sum(changed => changed.Delta));
            Assert.Equal(1, game.InventoryState.Z("refill_energy_pve_full"));
        }

        // Logged in, the player opens the summon from the HUD; the troop lottery's tile opens its
        // draw, which takes its gems once they are confirmed and gives a troop. The draw of ten
        // heroes costs more gems than are left and is refused: the player is told to get gems.
        [Fact]
        public void ALotteryIsDrawnFromItsTileForItsGemsAndRefusedWithTooFew()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                try
                {
                    server.Start();
                    AllianceTests.LogIn(server);
                    UXA screens = WalkThroughTests.Home();
                    WNF game = Object.FindObjectOfType<ALA>().RXF;
                    int troops = game.AF.OwnedIdToTroopDefinitions.Count;
                    Assert.IsType<FEF>(WalkThroughTests.Tap(Field<Component>(screens.MHF, "CKA")));
                    IEF tile = screens.ZHF.XMA.GetComponentsInChildren<IEF>().Single(shown => shown.name == "lottery_troop");
                    TEF draw = Assert.IsType<GEF>(WalkThroughTests.Tap(tile)).XMA.GetComponent<TEF>();
                    PXA confirm = Assert.IsType<PXA>(WalkThroughTests.Tap(Field<Component>(draw, "EA")));
                    WalkThroughTests.Tap(confirm.GetComponentInChildren<ORA>(true).WA[0]);
                    Assert.Equal(120, game.Gems);
                    Assert.Equal(troops + 1, game.AF.OwnedIdToTroopDefinitions.Count);

                    screens.VYF();
                    WalkThroughTests.Home();
                    WalkThroughTests.Tap(Field<Component>(screens.MHF, "CKA"));
                    draw = WalkThroughTests.Tap(screens.ZHF.XMA.GetComponentsInChildren<IEF>().First(shown => shown.name == "lottery_hero")).XMA.GetComponent<TEF>();
                    PXA refused = Assert.IsType<PXA>(WalkThroughTests.Tap(Field<Component>(draw, "CA")));
                    Assert.Equal("DialogSimpleNotEnoughGems", refused.LA);
                    Assert.Equal(120, game.Gems);
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // The troop lottery's draw shows its entries in a carousel that does not wrap: a swipe to
        // the left moves the preview on to the next entry.
        [Fact]
        public void ALotterysCarouselIsSwipedToItsNextEntry()
        {
            using (var server = new GameServer.Server(0, GameServerTests.Config(), false))
            {
                try
                {
                    server.Start();
                    AllianceTests.LogIn(server);
                    UXA screens = WalkThroughTests.Home();
                    WalkThroughTests.Tap(Field<Component>(screens.MHF, "CKA"));
                    IEF tile = screens.ZHF.XMA.GetComponentsInChildren<IEF>().Single(shown => shown.name == "lottery_troop");
                    TEF draw = WalkThroughTests.Tap(tile).XMA.GetComponent<TEF>();
                    // The troop whose info the preview's info button opens.
                    string Previewed()
                    {
                        PXA info = Assert.IsType<PXA>(WalkThroughTests.Tap(Field<XHA>(draw, "AF")));
                        string id = Field<TroopState>(info.GetComponentInChildren<HYA>(true), "_troop").Id;
                        screens.YWF();
                        return id;
                    }
                    string first = Previewed();
                    draw.ZF.OnBeginDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = Vector2.zero });
                    draw.ZF.OnEndDrag(new UnityEngine.EventSystems.PointerEventData(null) { position = new Vector2(-300f, 0f) });
                    Assert.Equal(draw.ZF.LA[draw.ZF.LA.FindIndex(entry => entry.I == first) + 1].I, Previewed());
                }
                finally
                {
                    AllianceTests.LogOut();
                }
            }
        }

        // A summon of 20 draws with troop rarity odds 1:3:0: the same seed draws the same troops in
        // the same order, and no troop of the rarity weighted 0 comes out.
        [Fact]
        public void ALotteryDrawFollowsItsOddsFromTheSeed()
        {
            List<string> Draw()
            {
                XNF config = Config();
                // Two troops a tier: the last troop drawn sits out the next pick from its tier.
                foreach (string id in new[] { "red_common", "red_rare", "red_rare_2", "red_epic", "red_epic_2" })
                {
                    int rarity = id.StartsWith("red_common") ? 1 : id.StartsWith("red_rare") ? 2 : 3;
                    config.Battle.Troops.Add(id, new TroopConfiguration { Id = id, Element = ElementType.Red, Rarity = rarity });
                }
                config.Shop.Products.Add("troop_summon_20", new LotteryProduct
                {
                    Id = "troop_summon_20", GemPrice = 100, Amount = 20, Element = ElementType.Red,
                    HeroProbabilityPerMil = 0, HeroRarityWeights = new List<int>(), TroopRarityWeights = new List<int> { 1, 3, 0 }
                });
                var game = new HNF(config, 1000L, UUF.FA(21));
                var before = new HashSet<string>(game.AF.OwnedIdToTroopDefinitions.Keys);
                game.EI(new PurchaseProductOperation { ProductId = "troop_summon_20" });
                Assert.Equal(50, game.Gems);
                var drawn = new List<string>();
                foreach (KeyValuePair<string, VMF> troop in game.AF.OwnedIdToTroopDefinitions)
                {
                    if (!before.Contains(troop.Key))
                    {
                        drawn.Add(troop.Value.TroopDefinition.Id);
                    }
                }
                return drawn;
            }

            List<string> first = Draw();
            Assert.Equal(20, first.Count);
            Assert.Equal(first, Draw());
            Assert.DoesNotContain(first, id => id.StartsWith("red_epic"));
            Assert.Contains(first, id => id == "red_troop" || id == "red_common");
            Assert.Contains(first, id => id.StartsWith("red_rare"));
        }

        // A limited offer shown at level 1 runs for its hour and is gone after it; it is never shown
        // again.
        [Fact]
        public void ALimitedOfferExpiresAfterItsTime()
        {
            XNF config = Config();
            config.Shop.LimitedOffersEnabled = true;
            config.Shop.Products.Add("xp_offer", new LimitedOfferProduct
            {
                Id = "xp_offer", OfferType = LimitedOfferType.TriggeredOnXp, Contents = new List<CatalogueEntity>(), Duration = 3600, PlayerLevelToTrigger = 1
            });
            var game = new HNF(config, 1000L, UUF.FA(9));
            BEI shop = game.FF;
            Assert.True(shop.CanShowLimitedOffer("xp_offer"));

            game.EI(new StartLimitedOfferOperation { ProductId = "xp_offer" });
            game.WI(4599L);
            Assert.True(shop.HasActiveOffer);
            Assert.Equal("xp_offer", shop.ActiveOfferProductId);

            game.WI(4600L);
            Assert.False(shop.HasActiveOffer);
            Assert.False(shop.CanShowLimitedOffer("xp_offer"));
            Assert.Throws<CNF>(() => game.EI(new StartLimitedOfferOperation { ProductId = "xp_offer" }));
        }
    }
}
