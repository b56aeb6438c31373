/*
 * Battle action that records a swap of the elements at two grid coordinates, serialised through
 * its four [Json] fields.
 */
using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Swaps the elements at (X1, Y1) and (X2, Y2).
    /// </summary>
    public sealed class OBF : BattleActionState
    {
        [Json] public int X1;
        [Json] public int Y1;
        [Json] public int X2;
        [Json] public int Y2;

        public OBF()
        {
        }

        public OBF(int x1, int y1, int x2, int y2)
        {
            X1 = x1;
            Y1 = y1;
            X2 = x2;
            Y2 = y2;
        }

        public override BattleActionType ActionType => BattleActionType.SwitchElements;

        /// <summary>
        /// For (1, 2, 3, 4) this gives "Switch (1, 2) with (3, 4)".
        /// </summary>
        public override string ToString()
        {
            return "Switch (" + X1 + ", " + Y1 + ") with (" + X2 + ", " + Y2 + ")";
        }
    }
}
