/*
 * One-off tutorial kinds: battle elements, three special reminders, targeting, first titan, first
 * outpost, first elite battle, and advanced buildings.
 */
namespace GameLogic.Tutorials
{
    public enum SimpleTutorialType
    {
        BattleElements,
        BattleSpecialReminder1,
        BattleSpecialReminder2,
        BattleSpecialReminder3,
        EnemyTargeting,
        FirstTitanBattle,
        FirstTitanInfo,
        FirstOutpost,
        FirstEliteBattle,
        AdvancedBuildings
    }
}
