/*
 * Runs one training camp building as a state machine over Action: Idle, Researching or Training.
 * Research spends a recipe's research cost, runs the action timer, and on completion adds the
 * recipe to the known recipes in TrainingCamps. Training spends the training cost, allows the
 * queued amount to change, and hands out heroes as the timer completes units. Each action method
 * first asserts that its Can check returns Ok, and ZA raises one finished event per action. UA
 * must run after load to rebind the configuration, the recipe and the timer.
 */
using GameLogic;
using GameLogic.Base;
using GameLogic.Battle;
using GameLogic.Map;
using GameLogic.Shop;
using GameLogic.Tutorials;
using GameLogicSupport;
using GameLogicSupport.Json;
using Support;

namespace A {
  public sealed class TrainingCampBuilding : BuildingState, HZF, WRI {
    private TrainingCamps _trainingCamps;
    private TrainingCampConfiguration _configuration;

    /// <summary>
    /// A single serialized timer serves both research and training. UA creates it when the loaded
    /// data leaves it null.
    /// </summary>
    [Json]
    private GameTimer _actionTimer;
    /// <summary>
    /// Only the recipe id is persisted, and it is optional in saved data; UA resolves it back to
    /// ActiveRecipe.
    /// </summary>
    [Json(Optional = true)]
    private string _activeRecipeId;

    /// <summary>
    /// Not serialized, so it starts false after every load. ZA uses it to raise the finished event
    /// only once per action.
    /// </summary>
    private bool _finishedEventRaised;
    private GameLogic.TrainingCamp.TrainingCampAction _action;
    private TrainingCampRecipe _activeRecipe;

    public TrainingCampBuilding() {}

    public TrainingCampBuilding(MPF a, string b) : base(a, b) {}

    public override BuildingType TypeOfBuilding => BuildingType.TrainingCamp;

    /// <summary>
    /// True while any action is running or while the base's NA holds. Both Start checks refuse when
    /// it is true.
    /// </summary>
    public bool PA => Action != 0 || NA;

    [Json]
    public GameLogic.TrainingCamp.TrainingCampAction Action {
      get => _action;
      private set => _action = value;
    }

    public TrainingCampRecipe ActiveRecipe {
      get => _activeRecipe;
      private set => _activeRecipe = value;
    }

    public TNF HF => _actionTimer;

    /// <summary>
    /// Rebinds the configuration and the camps registry from IA, looks up the saved recipe id
    /// through XUF.JA, and attaches the timer to IA. Every other member depends on these fields.
    /// </summary>
    protected override void UA() {
      _configuration = IA.Config.TrainingCamp;
      _trainingCamps = IA.TrainingCamps;
      ActiveRecipe = XUF.JA(_activeRecipeId, _configuration.Recipes);
      if (_actionTimer == null) {
        _actionTimer = new GameTimer();
      }
      _actionTimer.OA(IA);
    }

    public OperationResult CanStartResearch(string a) {
      // With FreeTraining on, research is allowed with no state check, level check or cost check.
      if (IA.PA.JA(GameLogicModifier.FreeTraining)) {
        return OperationResult.Ok;
      }
      if (PA) {
        return OperationResult.InvalidTrainingCampState;
      }
      // A recipe that is already known cannot be researched again.
      if (_trainingCamps.IsRecipeKnown(a)) {
        return OperationResult.InvalidTrainingCampRecipeState;
      }
      var b = XUF.IA(a, _configuration.Recipes);
      if (Level < b.BuildingLevel) {
        return OperationResult.TrainingCampLevelTooLow;
      }
      // AA checks the research cost against IA, and any result other than Ok is passed back
      // unchanged.
      var c = b.ResearchCost.AA(IA);
      if (c != OperationResult.Ok) {
        return c;
      }
      return OperationResult.Ok;
    }

    public void StartResearch(string a) {
      // Asserts the check so that an invalid call fails before any state changes. The cost is not
      // charged under FreeTraining.
      XUF.SA(CanStartResearch(a), OperationResult.Ok, "TrainingCamp.cs:56");
      var b = XUF.IA(a, _configuration.Recipes);
      if (!IA.PA.JA(GameLogicModifier.FreeTraining)) {
        b.ResearchCost.FA(IA);
      }
      _activeRecipeId = a;
      ActiveRecipe = b;
      // Loads the timer with the research time and skip price, and resets _finishedEventRaised so
      // ZA can report this run.
      _actionTimer.XA(b.ResearchTime, b.ResearchTimeSkipPrice);
      Action = GameLogic.TrainingCamp.TrainingCampAction.Researching;
      _finishedEventRaised = false;
    }

    public OperationResult CanCompleteResearch() {
      // Research completes only while Action is Researching and after the timer has finished.
      if (Action != GameLogic.TrainingCamp.TrainingCampAction.Researching || !_actionTimer.Finished) {
        return OperationResult.InvalidTrainingCampState;
      }
      return OperationResult.Ok;
    }

    public void CompleteResearch() {
      XUF.SA(CanCompleteResearch(), OperationResult.Ok, "TrainingCamp.cs:74");
      _trainingCamps.AddKnownRecipe(ActiveRecipe);
      _activeRecipeId = null;
      ActiveRecipe = null;
      Action = GameLogic.TrainingCamp.TrainingCampAction.Idle;
      // The timer is reset through PA only after the recipe has been stored and the action
      // cleared; then the building change is announced.
      _actionTimer.PA();
      IA.XI(new BuildingUpdatedEvent(Slot));
    }

    public OperationResult CanStartTraining(string a) {
      if (PA) {
        return OperationResult.InvalidTrainingCampState;
      }
      // Training requires a known recipe. Unlike research, FreeTraining is checked only after the
      // state, recipe and level tests, so it waives only the cost.
      var b = _trainingCamps.FindKnownRecipe(a);
      if (b == null) {
        return OperationResult.InvalidTrainingCampRecipeState;
      }
      if (Level < b.BuildingLevel) {
        return OperationResult.TrainingCampLevelTooLow;
      }
      if (IA.PA.JA(GameLogicModifier.FreeTraining)) {
        return OperationResult.Ok;
      }
      var c = b.TrainingCost.AA((WNF)IA);
      if (c != OperationResult.Ok) {
        return c;
      }
      return OperationResult.Ok;
    }

    public void StartTraining(string a) {
      XUF.SA(CanStartTraining(a), OperationResult.Ok, "TrainingCamp.cs:97");
      var b = _trainingCamps.GetKnownRecipe(a);
      if (!IA.PA.JA(GameLogicModifier.FreeTraining)) {
        b.TrainingCost.FA(IA);
      }
      _activeRecipeId = a;
      ActiveRecipe = b;
      _actionTimer.XA(b.TrainingTime, b.TrainingTimeSkipPrice);
      Action = GameLogic.TrainingCamp.TrainingCampAction.Training;
      _finishedEventRaised = false;
      IA.XI(new BuildingUpdatedEvent(Slot));
    }

    public OperationResult CanChangeTrainingAmount(GameLogic.TrainingCamp.TrainingAmountChange a) {
      if (Action != GameLogic.TrainingCamp.TrainingCampAction.Training) {
        return OperationResult.InvalidTrainingCampState;
      }
      switch (a) {
        case GameLogic.TrainingCamp.TrainingAmountChange.Decrement:
          // Decrement first needs the timer to allow lowering its total amount, then
          // TrainingCost.IA must accept. Increment only checks that the training cost can be paid
          // again.
          var c = _actionTimer.CanDecrementTotalAmount ? ActiveRecipe.TrainingCost.IA(IA) : OperationResult.InvalidTrainingCampState;
          return c;
        case GameLogic.TrainingCamp.TrainingAmountChange.Increment:
          return ActiveRecipe.TrainingCost.AA((WNF)IA);
        default:
          return OperationResult.InvalidTrainingCampState;
      }
    }

    public void ChangeTrainingAmount(GameLogic.TrainingCamp.TrainingAmountChange a) {
      XUF.SA(CanChangeTrainingAmount(a), OperationResult.Ok, "TrainingCamp.cs:123");
      switch (a) {
        case GameLogic.TrainingCamp.TrainingAmountChange.Decrement:
          // Each change pairs a timer call with a cost call: QA with the cost's JA for a
          // decrement, LA with the cost's FA for an increment.
          _actionTimer.QA();
          ActiveRecipe.TrainingCost.JA(IA);
          break;
        case GameLogic.TrainingCamp.TrainingAmountChange.Increment:
          _actionTimer.LA();
          ActiveRecipe.TrainingCost.FA(IA);
          break;
      }
    }

    public OperationResult CanCollectHeroes() {
      // Collecting requires a training run with units ready; if the hero count has reached
      // IA.DA.JA, the result is HeroCapReached.
      if (Action != GameLogic.TrainingCamp.TrainingCampAction.Training || !_actionTimer.CanCollect) {
        return OperationResult.InvalidTrainingCampState;
      }
      if (IA.AF.OwnedIdToHeroDefinitions.Count >= IA.DA.JA) {
        return OperationResult.HeroCapReached;
      }
      return OperationResult.Ok;
    }

    /// <summary>
    /// When a is true, only the base handles the call and no heroes are collected.
    /// </summary>
    public override OperationResult CF(bool a) {
      base.CF(a);
      if (a) {
        return OperationResult.Ok;
      }
      XUF.SA(CanCollectHeroes(), OperationResult.Ok, "TrainingCamp.cs:150");
      // Collects as many ready units as fit under the cap. With a cap of 20, 18 heroes owned and 5
      // units completed, b is 2 and c is 2.
      var b = System.Math.Max(0, IA.DA.JA - IA.AF.OwnedIdToHeroDefinitions.Count);
      var c = System.Math.Min(b, _actionTimer.CompletedAmount);
      for (var d = 0; d < c; d++) {
        // Under FreeTraining each unit becomes the fixed archer hero; otherwise each unit is a
        // randomly picked hero from the recipe.
        if (IA.TutorialsState.JA(GameLogicModifier.FreeTraining)) {
          IA.HeroesState.BA("nomad_female_archer", 1);
        } else {
          IA.HeroesState.VA(PickHeroId(), ActiveRecipe);
        }
      }
      // Reports c collected units to missions, then removes c units from the timer through DA.
      IA.MissionsState.WA(new NII(c));
      _actionTimer.DA(c);
      // The run ends only when the timer has finished and no units remain; otherwise the camp
      // stays in Training.
      if (_actionTimer.Finished && _actionTimer.TotalAmount <= 0) {
        _activeRecipeId = null;
        ActiveRecipe = null;
        Action = GameLogic.TrainingCamp.TrainingCampAction.Idle;
        _actionTimer.PA();
      }
      IA.XI(new BuildingUpdatedEvent(Slot));
      return OperationResult.Ok;
    }

    private string PickHeroId() {
      // NI picks from the recipe's rarity weights, and the +1 is undone inside GetHeroIds, so NI's
      // result indexes the rarity lists directly. Random.EA then chooses an index into that list.
      var a = ActiveRecipe.GetHeroIds(IA.NI(ActiveRecipe.RarityWeights) + 1);
      return a[IA.Random.EA(a.Count)];
    }

    public void SkipTimer() {
      // Checks Action against Idle through XUF.WA, finishes the timer through NA, and calls ZA
      // immediately so the finished event can be raised at once.
      XUF.WA(Action, GameLogic.TrainingCamp.TrainingCampAction.Idle, "TrainingCamp.cs:183");
      _actionTimer.NA();
      ZA();
    }

    /// <summary>
    /// Returns true only the first time it sees the timer finished after an action starts. The
    /// event type it raises depends on Action.
    /// </summary>
    public override bool ZA() {
      if (!base.ZA()) {
        return false;
      }
      if (!_actionTimer.Finished || _finishedEventRaised) {
        return false;
      }
      if (Action == GameLogic.TrainingCamp.TrainingCampAction.Researching) {
        IA.XI(new TrainingCampRecipeResearchedEvent(ActiveRecipe));
      } else if (Action == GameLogic.TrainingCamp.TrainingCampAction.Training) {
        IA.XI(new TrainingFinishedEvent(ActiveRecipe));
      }
      _finishedEventRaised = true;
      return true;
    }

    /// <summary>
    /// While the timer allows lowering its total amount, this removes one queued unit. Otherwise it
    /// drops the whole action and returns the camp to Idle.
    /// </summary>
    public void CancelTraining() {
      if (_actionTimer.CanDecrementTotalAmount) {
        _actionTimer.QA();
      } else {
        Action = GameLogic.TrainingCamp.TrainingCampAction.Idle;
        _activeRecipeId = null;
        ActiveRecipe = null;
        _actionTimer.PA();
        IA.XI(new BuildingUpdatedEvent(Slot));
      }
    }

    /// <summary>
    /// Extends the base check: any action other than 0 gives InvalidTrainingCampState.
    /// </summary>
    public override OperationResult BA() {
      var a = base.BA();
      if (a != 0) {
        return a;
      }
      var b = Action == 0 ? 0 : OperationResult.InvalidTrainingCampState;
      return b;
    }

    /// <summary>
    /// Applies the same running-action rule to the base KF check.
    /// </summary>
    public override OperationResult KF(bool a) {
      var b = base.KF(a);
      if (b != 0) {
        return b;
      }
      var c = Action == 0 ? 0 : OperationResult.InvalidTrainingCampState;
      return c;
    }

    /// <summary>
    /// True when heroes are ready, even at the hero cap, or when research can be completed. It is
    /// false whenever NA holds.
    /// </summary>
    public override bool EF() {
      if (NA) {
        return false;
      }
      var a = CanCollectHeroes();
      return a == OperationResult.Ok || a == OperationResult.HeroCapReached || CanCompleteResearch() == OperationResult.Ok;
    }

    /// <summary>
    /// These five members are interface wrappers that forward to the named Can checks.
    /// </summary>
    public OperationResult UF(string a) => CanStartResearch(a);

    public OperationResult YF() => CanCompleteResearch();

    public OperationResult OF(string a) => CanStartTraining(a);

    public OperationResult XF(GameLogic.TrainingCamp.TrainingAmountChange a) => CanChangeTrainingAmount(a);

    public OperationResult TF() => CanCollectHeroes();
  }
}
