using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Starts training RecipeId in the training camp in Slot.
    /// </summary>
    public sealed class StartTrainingCampTrainingOperation : DNF
    {
        [Json] public string Slot;
        [Json] public string RecipeId;

        public override OperationType OperationType => OperationType.StartTrainingCampTraining;
    }
}
