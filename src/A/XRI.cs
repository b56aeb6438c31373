using GameLogic;

namespace A
{
    /// <summary>
    /// Starts training heroes of a known recipe in the training camp in a slot.
    /// </summary>
    public sealed class XRI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;
        [GameLogicSupport.Json.Json]
        public string RecipeId;

        public override OperationType OperationType => OperationType.StartTrainingCampTraining;
    }
}
