/*
 * Finish-battle operation with serialized player actions and an auto move count, plus AA and KA
 * fields that carry no Json attribute.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;

namespace A
{
    public sealed class VVF : OperationBase
    {
        // Parameters
        [GameLogicSupport.Json.Json]
        public List<BattleActionState> PlayerActions;
        [GameLogicSupport.Json.Json]
        public int AutoMovesCount;

        public VZF AA;

        public XNF KA;

        public override OperationType OperationType => OperationType.FinishBattle;
    }
}
