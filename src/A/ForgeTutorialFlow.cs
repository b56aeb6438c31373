/*
 * Tracks the forge tutorial with serialized Started and Completed flags. PA stores the shared
 * state and configuration that LA reads later, so PA must run first. LA applies three costs to the
 * state through JA: the first forge upgrade cost, and the research cost and crafting cost of the
 * first forge recipe. It then calls PF with 2.
 */
using GameLogic;
using GameLogic.Map;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  public sealed class ForgeTutorialFlow : AHI {
    private HNF _state;
    private XNF _config;

    private bool _started;
    private bool _completed;

    public ForgeTutorialFlow() {}

    [GameLogicSupport.Json.Json]
    public bool Started {
      get => _started;
      private set => _started = value;
    }

    [GameLogicSupport.Json.Json]
    public bool Completed {
      get => _completed;
      private set => _completed = value;
    }

    public bool XA => !Started;

    public void PA(HNF a, XNF b) {
      _state = a;
      _config = b;
    }

    public void LA() {
      Started = true;
      var a = _config.Base.Buildings["forge"].UpgradeCosts[0];
      var b = _config.Forge.Recipes[0].ResearchCost;
      var c = _config.Forge.Recipes[0].CraftingCost;
      a.JA(_state);
      b.JA(_state);
      c.JA(_state);
      _state.PF(2);
    }

    public void QA() {
      Completed = true;
    }

    /// <summary>
    /// MultipleConstructions is the only modifier this flow switches on.
    /// </summary>
    public bool DA(GameLogicModifier a) {
      switch (a) {
        case GameLogicModifier.MultipleConstructions:
          return true;
        default:
          return false;
      }
    }

    public void NA(OperationBase a, GameLogic.OperationResult b, System.Collections.Generic.List<GNF> c) {}
  }
}
