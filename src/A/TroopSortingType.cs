/*
 * Troop list orders: by rarity, the default, or by element.
 */
namespace A
{
    public enum TroopSortingType
    {
        ByRarity,
        ByElement,
    }
}
