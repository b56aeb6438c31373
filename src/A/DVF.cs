/*
 * Start-quest-battle operation carrying four serialized values: the level id, the active quest
 * line id, the team id and a config hash.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Map;

namespace A
{
    public sealed class DVF : OperationBase
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public LevelId LevelId;
        [GameLogicSupport.Json.Json]
        public int ActiveQuestLineId;
        [GameLogicSupport.Json.Json]
        public int TeamId;

        [GameLogicSupport.Json.Json]
        public int ConfigHash;

        public override OperationType OperationType => OperationType.StartQuestBattle;
    }
}
