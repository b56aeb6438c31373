/*
 * A serialized operation that moves a tutorial from a completed step to the next step id. It also
 * records whether the step is a checkpoint and whether it was skipped, and it reports
 * UpdateActiveTutorialStep.
 */
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {
  public sealed class UpdateActiveTutorialStepOperation : OperationBase {
    [GameLogicSupport.Json.Json]
    public string Tutorial;

    [GameLogicSupport.Json.Json]
    public string CompletedStepId;

    [GameLogicSupport.Json.Json]
    public string NextStepId;

    [GameLogicSupport.Json.Json]
    public bool Checkpoint;

    [GameLogicSupport.Json.Json]
    public bool Skipped;

    public override OperationType OperationType => OperationType.UpdateActiveTutorialStep;
  }
}
