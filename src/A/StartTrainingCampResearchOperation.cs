using GameLogic;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// Starts researching RecipeId in the training camp in Slot.
    /// </summary>
    public sealed class StartTrainingCampResearchOperation : DNF
    {
        [Json] public string Slot;
        [Json] public string RecipeId;

        public override OperationType OperationType => OperationType.StartTrainingCampResearch;
    }
}
