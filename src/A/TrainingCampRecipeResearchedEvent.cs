/*
 * A progress event raised when research of a recipe finishes. It carries that recipe and reports
 * TrainingCampRecipeResearched.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A {
  public sealed class TrainingCampRecipeResearchedEvent : GNF {
    public readonly TrainingCampRecipe Recipe;

    public TrainingCampRecipeResearchedEvent(TrainingCampRecipe a) {
      Recipe = a;
    }

    public override GameLogic.GameProgressEventType VA => GameLogic.GameProgressEventType.TrainingCampRecipeResearched;
  }
}
