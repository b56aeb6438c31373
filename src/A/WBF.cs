/*
 * Battle action of type ReviveHeroes: CBF and SBF pass it to IC and count successes, while GBF
 * rejects it with CNF.
 */
namespace A
{
    public sealed class WBF : BattleActionState
    {
        public override GameLogic.Battle.BattleActionType ActionType => GameLogic.Battle.BattleActionType.ReviveHeroes;

        public override string ToString()
        {
            return "Revive heroes";
        }
    }
}
