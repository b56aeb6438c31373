/*
 * Quest line kinds: built-in, three recurring rarities and three seasonal difficulties.
 */
namespace GameLogic.Quests
{
    public enum QuestLineType
    {
        BuiltIn,
        RecurringCommon,
        RecurringUncommon,
        RecurringRare,
        SeasonalEasy,
        SeasonalMedium,
        SeasonalHard
    }
}
