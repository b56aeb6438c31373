/*
 * A serialized operation that names the simple tutorial to complete and reports
 * OperationType.CompleteSimpleTutorial.
 */
using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {
  public sealed class CompleteSimpleTutorialOperation : OperationBase {
    [GameLogicSupport.Json.Json]
    public SimpleTutorialType Tutorial;

    public override OperationType OperationType => OperationType.CompleteSimpleTutorial;
  }
}
