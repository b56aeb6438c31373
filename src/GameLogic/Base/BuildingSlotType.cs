/*
 * Names the five building slots, numbered 0 to 4 explicitly.
 */
namespace GameLogic.Base
{
    public enum BuildingSlotType
    {
        Stronghold = 0,
        Watchtower = 1,
        SmallA = 2,
        SmallB = 3,
        Advanced = 4
    }
}
