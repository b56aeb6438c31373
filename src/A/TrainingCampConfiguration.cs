/*
 * Holds every training recipe keyed by id. Initialize must run with the configuration before any
 * recipe is used, because each recipe builds its hero lists there.
 */
using GameLogic;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Map;
using Support;

namespace A {
  public sealed class TrainingCampConfiguration {
    [BUF("id")]
    [GameLogicSupport.Json.Json]
    public IndexedDictionary<string, TrainingCampRecipe> Recipes;

    public void Initialize(XNF a) {
      foreach (var b in Recipes.Values) {
        b.Initialize(a);
      }
    }
  }
}
