/*
 * Tracks one tutorial flow with two serialized flags, Started and Completed, and turns some game
 * modifiers on while it applies. PA must store the shared state before LA runs, because LA writes
 * to that state. XA reports that the flow can start only until LA has run once.
 */
using GameLogic;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  public sealed class BattleItemsTutorialFlow : AHI {
    public static string UA;
    private HNF _state;

    private bool _started;
    private bool _completed;

    public BattleItemsTutorialFlow() {}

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

    public void PA(HNF a) {
      _state = a;
    }

    public void LA() {
      Started = true;
      // Hands the literal item id and the count 2 to the state's JI; besides Started, the flow
      // keeps no record of this.
      _state.JI("battle_field_aid", 2);
    }

    public void QA() {
      Completed = true;
    }

    /// <summary>
    /// Three modifiers are on while this flow applies: free battles, no auto-fill of battle items,
    /// and guaranteed hits. Every other modifier is off.
    /// </summary>
    public bool DA(GameLogicModifier a) {
      switch (a) {
        case GameLogicModifier.FreeBattle:
        case GameLogicModifier.DontAutoFillBattleItems:
        case GameLogicModifier.BattleGuaranteedHit:
          return true;
        default:
          return false;
      }
    }

    public void NA(OperationBase a, GameLogic.OperationResult b, System.Collections.Generic.List<GNF> c) {}
  }
}
