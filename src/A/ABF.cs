/*
 * Level-up-troop operation carrying two serialized values: the owned troop id to level up and the
 * owned troop ids to sacrifice.
 */
using System.Collections.Generic;
using GameLogic;

namespace A
{
    public sealed class ABF : OperationBase
    {
        [GameLogicSupport.Json.Json]
        public string OwnedTroopIdToLevelUp;
        [GameLogicSupport.Json.Json]
        public List<string> OwnedTroopIdsToSacrifice;

        public override OperationType OperationType => OperationType.LevelUpTroop;
    }
}
