using GameLogic;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  /// <summary>
  /// Troops tutorial. Battles and troop summons are free while it runs; buying the magic lottery
  /// product marks the magic summon step.
  /// </summary>
  public sealed class TroopsTutorialFlow : AHI {
    private XNF _config;

    private bool _started;
    private bool _completed;
    private bool _magicSummonCompleted;

    public TroopsTutorialFlow() {}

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

    [GameLogicSupport.Json.Json]
    public bool MagicSummonCompleted {
      get => _magicSummonCompleted;
      private set => _magicSummonCompleted = value;
    }

    public bool XA => !Started;

    public void PA(XNF a) {
      _config = a;
    }

    public void LA() {
      Started = true;
    }

    /// <summary>
    /// A skipped tutorial also counts the magic summon as done.
    /// </summary>
    public void QA() {
      Started = true;
      Completed = true;
      MagicSummonCompleted = true;
    }

    public bool DA(GameLogicModifier a) {
      switch (a) {
        case GameLogicModifier.FreeBattle:
        case GameLogicModifier.FreeTroopSummon:
          return true;
        default:
          return false;
      }
    }

    public void NA(OperationBase a, GameLogic.OperationResult b, System.Collections.Generic.List<GNF> c) {
      switch (a.OperationType) {
        case GameLogic.OperationType.PurchaseProduct:
          if (!MagicSummonCompleted && ((PurchaseProductOperation)a).ProductId == _config.Shop.Lottery.MagicLotteryProductId) {
            MagicSummonCompleted = true;
          }
          break;
      }
    }
  }
}
