/*
 * Shop rotation slots: three numbered ones and a featured lottery slot.
 */
namespace GameLogic.Shop
{
    public enum ProductRotationSlot
    {
        Slot1 = 0,
        Slot2 = 1,
        Slot3 = 2,
        LotteryFeatured = 3
    }
}
