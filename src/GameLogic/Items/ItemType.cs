/*
 * Item kinds, each pinned to an explicit number from 0 to 4.
 */
namespace GameLogic.Items
{
    public enum ItemType
    {
        Battle = 0,
        ItemCrafting = 1,
        HeroCrafting = 2,
        LotteryToken = 3,
        Refill = 4
    }
}
