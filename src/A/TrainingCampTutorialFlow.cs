/*
 * Tracks the training camp tutorial with serialized Started and Completed flags. PA must provide
 * the state and configuration first. LA then applies three costs through JA: the first camp
 * upgrade cost, and the research and training costs of the first recipe. It then calls PF with 2.
 */
using GameLogic;
using GameLogic.Base;
using GameLogic.Map;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  public sealed class TrainingCampTutorialFlow : AHI {
    private HNF _state;
    private XNF _config;

    private bool _started;
    private bool _completed;

    public TrainingCampTutorialFlow() {}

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

    /// <summary>
    /// The flow can start only once, and only when the level of _state.VA.CA is at least 2. It
    /// reads _state, so PA must have run.
    /// </summary>
    public bool XA => !Started && _state.VA.CA.Level >= 2;

    public void PA(HNF a, XNF b) {
      _state = a;
      _config = b;
    }

    public void LA() {
      Started = true;
      var a = _config.Base.Buildings["trainingCamp"].UpgradeCosts[0];
      var b = _config.TrainingCamp.Recipes.GetAt(0).Value.ResearchCost;
      var c = _config.TrainingCamp.Recipes.GetAt(0).Value.TrainingCost;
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
