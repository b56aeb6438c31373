/// <summary>
/// Explicit values; keep them stable because stored data refers to them as integers.
/// </summary>
public enum ProductType {
    ShopItem = 0,
    Character = 1,
    CharacterPromo = 2,
    CoinPromo = 3,
    Trail = 4
}
