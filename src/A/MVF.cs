/*
 * Level-up-hero operation carrying two serialized values: the owned hero id to level up and the
 * owned hero ids to sacrifice.
 */
using System.Collections.Generic;
using GameLogic;

namespace A
{
    public sealed class MVF : OperationBase
    {
        [GameLogicSupport.Json.Json]
        public string OwnedHeroIdToLevelUp;
        [GameLogicSupport.Json.Json]
        public List<string> OwnedHeroIdsToSacrifice;

        public override OperationType OperationType => OperationType.LevelUpHero;
    }
}
