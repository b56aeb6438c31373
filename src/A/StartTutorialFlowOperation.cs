using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {
  /// <summary>
  /// Starts a tutorial flow at the given first step.
  /// </summary>
  public sealed class StartTutorialFlowOperation : OperationBase {
    [GameLogicSupport.Json.Json]
    public string FirstStepId;

    [GameLogicSupport.Json.Json]
    public TutorialType Tutorial;

    public override OperationType OperationType => OperationType.StartTutorialFlow;
  }
}
