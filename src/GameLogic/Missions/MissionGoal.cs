namespace GameLogic.Missions
{
    /// <summary>
    /// What a mission asks for; GoalSubject narrows it (a building, resource or hero) where the
    /// goal needs one.
    /// </summary>
    public enum MissionGoal
    {
        ConstructBuildings,
        UpgradeBuilding,
        CollectResource,
        AccumulateResource,
        SpendResource,
        TrainHeroes,
        LevelUpHero,
        AscendHero,
        CraftBattleItems,
        UseBattleItems,
        CollectItemsFromBattles,
        PlayPveBattles,
        WinPveBattles,
        WinConsecutivePveBattles,
        KillPveEnemies,
        KillEnemies,
        PlayPvpBattles,
        WinPvpBattles,
        WinConsecutivePvpBattles,
        KillPvpEnemies,
        PlayTitanBattles,
        KillTitans,
        UseSummons
    }
}
