using GameLogic;

namespace A
{
    /// <summary>
    /// Starts researching a recipe in the training camp in a slot.
    /// </summary>
    public sealed class URI : DNF
    {
        [GameLogicSupport.Json.Json]
        public string SlotId;
        [GameLogicSupport.Json.Json]
        public string RecipeId;

        public override OperationType OperationType => OperationType.StartTrainingCampResearch;
    }
}
