/*
 * Kinds of limited-time shop offer, pinned to the numbers 0 to 5.
 */
namespace GameLogic.Shop
{
    public enum LimitedOfferType
    {
        Starter = 0,
        TriggeredOnXp = 1,
        PleaseBuy = 2,
        ReturningPlayer = 3,
        SuperRich = 4,
        Recurring = 5
    }
}
