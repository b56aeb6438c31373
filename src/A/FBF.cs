/*
 * Operation that changes a hero's favorite status, carrying the owned hero id and the new value.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    public sealed class FBF : OperationBase
    {
        [Json]
        public string OwnedHeroId;
        [Json]
        public bool ChangeValue;

        public override OperationType OperationType => OperationType.ChangeHeroFavoriteStatus;
    }
}
