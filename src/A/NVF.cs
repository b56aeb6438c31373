/*
 * Request-opponent operation. Reroll is required, while OutpostId, Revenge and RevengeIndex are
 * optional in JSON.
 */
using GameLogic;
using GameLogic.Map;
using GameLogicSupport.Json;

namespace A
{
    public sealed class NVF : OperationBase
    {
        // Parameters
        [Json]
        public bool Reroll;

        [Json(Optional = true)]
        public LevelId OutpostId;
        [Json(Optional = true)]
        public bool Revenge;
        [Json(Optional = true)]
        public int RevengeIndex;

        public override OperationType OperationType => OperationType.RequestOpponent;
    }
}
