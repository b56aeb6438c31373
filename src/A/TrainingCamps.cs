/*
 * Registry of the training recipes the player knows. It is persisted as a list of ids and rebuilt
 * into an id-to-recipe map in JA. It also routes each camp operation to the building in the named
 * slot, which must be active. JA must run before any other member; when c is true, JA starts from
 * an empty id list.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogicSupport.Json;
using Support;

namespace A {

  public sealed class TrainingCamps : TRI {
    [GameLogicSupport.Json.Json]
    private List<string> _knownRecipeIds;

    private Dictionary<string, TrainingCampRecipe> _knownRecipes;
    private BPF _baseState;

    public void JA(HNF a, BPF b, bool c) {
      if (c) {
        _knownRecipeIds = new List<string>();
      }
      _baseState = b;
      // XUF.CA builds the map from the saved ids and the configured recipes.
      _knownRecipes = XUF.CA(_knownRecipeIds, a.Config.TrainingCamp.Recipes);
    }

    /// <summary>
    /// Adds the id without checking for duplicates; AddKnownRecipes skips ids that are already
    /// known.
    /// </summary>
    public void AddKnownRecipe(TrainingCampRecipe a) {
      _knownRecipeIds.Add(a.Id);
      _knownRecipes[a.Id] = a;
    }

    public bool IsRecipeKnown(string a) => _knownRecipes.ContainsKey(a);

    public TrainingCampRecipe FindKnownRecipe(string a) {
      return _knownRecipes.TryGetValue(a, out var c) ? c : null;
    }

    /// <summary>
    /// FindKnownRecipe returns null for a missing id, whereas this method goes through XUF.IA.
    /// </summary>
    public TrainingCampRecipe GetKnownRecipe(string a) => XUF.IA(a, _knownRecipes);

    public bool IsRecipeBeingResearched(string a) {
      // Scans every training camp building in the base state, casts each one to WRI, and matches
      // on a research run of the given recipe.
      var b = _baseState.QA("trainingCamp", false);
      foreach (var c in b) {
        var d = (WRI)c;
        if (d.Action == GameLogic.TrainingCamp.TrainingCampAction.Researching && d.ActiveRecipe.Id == a) {
          return true;
        }
      }
      return false;
    }

    private TrainingCampBuilding GetTrainingCamp(string a) {
      // Looks up the slot through XUF.IA and asserts that the building is active before casting
      // it.
      var b = XUF.IA(a, _baseState.Buildings);
      XUF.GA(b.Active, "TrainingCamps.cs:59");
      return (TrainingCampBuilding)b;
    }

    public void StartResearch(TrainingCampStartResearchOperation a) {
      GetTrainingCamp(a.SlotId).StartResearch(a.RecipeId);
    }

    public void CompleteResearch(TrainingCampCollectResearchOperation a) {
      GetTrainingCamp(a.SlotId).CompleteResearch();
    }

    public void StartTraining(TrainingCampStartTrainingOperation a) {
      GetTrainingCamp(a.SlotId).StartTraining(a.RecipeId);
    }

    public void ChangeTrainingAmount(TrainingCampChangeTrainingAmountOperation a) {
      GetTrainingCamp(a.SlotId).ChangeTrainingAmount(a.Change);
    }

    public void SkipTimer(TrainingCampSkipTimerOperation a) {
      GetTrainingCamp(a.SlotId).SkipTimer();
    }

    public void CancelTraining(TrainingCampCancelActivityOperation a) {
      GetTrainingCamp(a.SlotId).CancelTraining();
    }

    public void AddKnownRecipes(ICollection<TrainingCampRecipe> a) {
      foreach (var b in a) {
        if (!_knownRecipes.ContainsKey(b.Id)) {
          AddKnownRecipe(b);
        }
      }
    }

    public bool KA(string a) => IsRecipeKnown(a);

    public TrainingCampRecipe AA(string a) => FindKnownRecipe(a);

    public TrainingCampRecipe FA(string a) => GetKnownRecipe(a);

    public bool IA(string a) => IsRecipeBeingResearched(a);
  }
}
