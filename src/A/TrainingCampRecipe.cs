/*
 * Configuration for one training recipe: its costs, times, skip prices and per-rarity weights.
 * Initialize binds the training cost to the inventory, loads the hero ids for each rarity of the
 * recipe's element, and asserts that the weights are not all zero.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Battle;
using GameLogicSupport.Json;
using Support;

namespace A {

  public sealed class TrainingCampRecipe {
    [GameLogicSupport.Json.Json]
    public string Id;

    [GameLogicSupport.Json.Json]
    public List<int> RarityWeights;

    [GameLogicSupport.Json.Json]
    public ElementType Element;

    [GameLogicSupport.Json.Json]
    public int BuildingLevel;

    [GameLogicSupport.Json.Json]
    public MDF ResearchCost;

    [GameLogicSupport.Json.Json]
    public int ResearchTime;

    [GameLogicSupport.Json.Json]
    public int ResearchTimeSkipPrice;

    [GameLogicSupport.Json.Json]
    public KNF TrainingCost;

    [GameLogicSupport.Json.Json]
    public int TrainingTime;

    [GameLogicSupport.Json.Json]
    public int TrainingTimeSkipPrice;

    [GameLogicSupport.Json.Json]
    public bool Rare;

    private List<List<string>> _heroIdsByRarity;

    public void Initialize(XNF a) {
      TrainingCost.RA(a.Inventory);
      _heroIdsByRarity = a.Battle.HA(Element, EventId.None, true);
      var b = 0;
      // Only the first five weights are summed, so RarityWeights needs at least five entries. If
      // all five are zero, the assertion fails.
      for (var c = 0; c < 5; c++) {
        var d = RarityWeights[c];
        b += d;
      }
      XUF.YA(b > 0, "Training " + Id + " has only zero weights", "TrainingCampConfiguration.cs:48");
    }

    /// <summary>
    /// The argument is 1-based: rarity 1 reads the list at index 0.
    /// </summary>
    public List<string> GetHeroIds(int a) => _heroIdsByRarity[a - 1];
  }
}
