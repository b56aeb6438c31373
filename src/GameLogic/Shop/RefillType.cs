/*
 * Things that can be refilled: two resources and three energy kinds.
 */
namespace GameLogic.Shop
{
    public enum RefillType
    {
        Food = 0,
        Iron = 1,
        PveEnergy = 2,
        PvpEnergy = 3,
        AllianceEnergy = 4
    }
}
