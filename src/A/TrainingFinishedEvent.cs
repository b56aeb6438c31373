/*
 * A progress event raised when a training run's timer finishes. It carries the recipe and reports
 * TrainingFinished.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A {
  public sealed class TrainingFinishedEvent : GNF {
    public readonly TrainingCampRecipe Recipe;

    public TrainingFinishedEvent(TrainingCampRecipe a) {
      Recipe = a;
    }

    public override GameLogic.GameProgressEventType VA => GameLogic.GameProgressEventType.TrainingFinished;
  }
}
