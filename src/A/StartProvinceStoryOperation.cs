using GameLogic;
using GameLogic.Shop;
using GameLogicSupport.Json;

namespace A {
  /// <summary>
  /// Starts a province's story at the given first step.
  /// </summary>
  public sealed class StartProvinceStoryOperation : OperationBase {
    [GameLogicSupport.Json.Json]
    public string ProvinceId;

    [GameLogicSupport.Json.Json]
    public string FirstStepId;

    public override OperationType OperationType => OperationType.StartProvinceStory;
  }
}
