/*
 * Ascend-hero operation carrying the serialized owned hero id to ascend.
 */
using GameLogic;

namespace A
{
    public sealed class KBF : OperationBase
    {
        [GameLogicSupport.Json.Json]
        public string OwnedHeroIdToAscend;

        public override OperationType OperationType => OperationType.AscendHero;
    }
}
