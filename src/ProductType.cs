/*
 * Shop product categories with fixed ids 0 to 13, in the GameLogic.Shop namespace.
 */
namespace GameLogic.Shop {
public enum ProductType {
    ShopItem = 0,
    Character = 1,
    CharacterPromo = 2,
    CoinPromo = 3,
    Trail = 4,
    Gem = 5,
    Refill = 6,
    BattleItem = 7,
    HeroCapIncrease = 8,
    Bundle = 9,
    Chest = 10,
    Lottery = 11,
    LimitedOffer = 12,
    Subscription = 13
}
}
