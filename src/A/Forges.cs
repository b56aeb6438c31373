using System.Collections.Generic;
using GameLogic.Forge;

namespace A {
  /// <summary>
  /// Forge recipes the player has researched, and the forge operations, which run on the forge
  /// building in the operation's slot.
  /// </summary>
  public sealed class Forges : KFI {
    [GameLogicSupport.Json.Json]
    private List<string> _knownRecipeIds;

    private Dictionary<string, NAI> _knownRecipes;
    private BPF _baseState;

    public void JA(HNF a, BPF b, bool c) {
      if (c) {
        _knownRecipeIds = new List<string>();
      }
      _baseState = b;
      var recipesById = new Dictionary<string, NAI>();
      foreach (var recipe in a.Config.Forge.Recipes) {
        recipesById[recipe.ItemId] = recipe;
      }
      _knownRecipes = XUF.CA(_knownRecipeIds, recipesById);
    }

    /// <summary>
    /// Records a researched recipe; a recipe already known is not added twice.
    /// </summary>
    public void EA(NAI a) {
      if (_knownRecipes.ContainsKey(a.ItemId)) {
        return;
      }
      _knownRecipeIds.Add(a.ItemId);
      _knownRecipes[a.ItemId] = a;
    }

    public bool KA(string a) => _knownRecipes.ContainsKey(a);

    public NAI AA(string a) {
      return _knownRecipes.TryGetValue(a, out var b) ? b : null;
    }

    /// <summary>
    /// Unlike AA, this expects the recipe to be known.
    /// </summary>
    public NAI FA(string a) => XUF.IA(a, _knownRecipes);

    public bool IA(string a) {
      foreach (var b in _baseState.QA("forge", false)) {
        var c = (MAI)b;
        if (c.Action == ForgeAction.Researching && c.ActiveRecipe.ItemId == a) {
          return true;
        }
      }
      return false;
    }

    private BAI GetForge(string a) {
      var b = XUF.IA(a, _baseState.Buildings);
      // Operations are only allowed on an active building.
      XUF.GA(b.Active, "Forges.cs:63");
      return (BAI)b;
    }

    public void StartResearch(StartForgeResearchOperation a) {
      GetForge(a.SlotId).StartResearch(a.ItemId);
    }

    public void CompleteResearch(FinishForgeResearchOperation a) {
      GetForge(a.SlotId).CompleteResearch();
    }

    public void StartCrafting(StartForgeCraftingOperation a) {
      GetForge(a.SlotId).StartCrafting(a.ItemId);
    }

    public void ChangeCraftingAmount(ChangeForgeCraftingAmountOperation a) {
      GetForge(a.SlotId).ChangeCraftingAmount(a.Change);
    }

    public void SkipTimer(SkipForgeTimerOperation a) {
      GetForge(a.SlotId).SkipTimer();
    }

    public void CancelActivity(CancelForgeActivityOperation a) {
      GetForge(a.SlotId).CancelActivity();
    }
  }
}
