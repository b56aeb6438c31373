/*
 * Six achievement kinds, each named after a repeatable game action.
 */
namespace A
{
    public enum IncrementalAchievementType
    {
        UseHeroSpecial,
        UseBattleItems,
        SaveRecruits,
        KillMonsters,
        KillTitans,
        WinPvpBattles
    }
}
