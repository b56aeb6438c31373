/*
 * Battle action whose JSON fields X and Y name the cell to trigger; ActionType marks it as a
 * special-element trigger.
 */
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Sets off the special element at (X, Y).
    /// </summary>
    public sealed class QBF : BattleActionState
    {
        [Json] public int X;
        [Json] public int Y;

        public QBF()
        {
        }

        public QBF(int x, int y)
        {
            X = x;
            Y = y;
        }

        public override BattleActionType ActionType => BattleActionType.TriggerSpecialElement;

        public override string ToString()
        {
            // With X 3 and Y 5 this reads Trigger (3, 5).
            return "Trigger (" + X + ", " + Y + ")";
        }
    }
}
