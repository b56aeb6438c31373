/*
 * Start-PvP-battle operation carrying an optional level id, a team id and a config hash.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    public sealed class ZVF : OperationBase
    {
        [GameLogicSupport.Json.Json(Optional = true)]
        public LevelId LevelId;
        [GameLogicSupport.Json.Json]
        public int TeamId;
        [GameLogicSupport.Json.Json]
        public int ConfigHash;

        public override OperationType OperationType => OperationType.StartPvpBattle;
    }
}
