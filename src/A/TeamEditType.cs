/*
 * Whether a team edit is plain or prepares a battle or raid.
 */
namespace A
{
    public enum TeamEditType
    {
        OnlyEditTeam,
        PveBattlePreparation,
        QuestBattlePreparation,
        TitanBattlePreparation,
        EditRaidsAttackTeam,
        EditRaidsDefenseTeam,
    }
}
