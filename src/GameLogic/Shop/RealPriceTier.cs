/*
 * Real-money price tiers, with None at zero, then Cheap and Expensive.
 */
namespace GameLogic.Shop
{
    public enum RealPriceTier
    {
        None = 0,
        Cheap = 1,
        Expensive = 2
    }
}
