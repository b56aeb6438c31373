using GameLogic.Battle;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Uses one battle item on the target at TargetIndex; -1 for items that need no target.
    /// </summary>
    public sealed class ZBF : BattleActionState
    {
        [Json] public string ItemId;
        [Json] public int TargetIndex;
        [Json] public bool TargetIsEnemy;

        public ZBF()
        {
        }

        public ZBF(string itemId, int targetIndex, bool targetIsEnemy)
        {
            ItemId = itemId;
            TargetIndex = targetIndex;
            TargetIsEnemy = targetIsEnemy;
        }

        public override BattleActionType ActionType => BattleActionType.UseItem;

        public override string ToString()
        {
            return "Item " + ItemId + " on " + (TargetIsEnemy ? "enemy " : "hero ") + TargetIndex;
        }
    }
}
