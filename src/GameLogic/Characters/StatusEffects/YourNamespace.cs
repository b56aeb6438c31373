/*
 * Holds JSON-loaded settings for chat rooms and forge recipes, and the runtime forge feature built
 * on them. ForgesState keeps the player's known recipes and passes each forge operation to the
 * ForgeState building found by slot id. A ForgeState runs one research or crafting job at a time
 * on a YieldNotificationTimer. Each of its public mutators re-runs the matching Validate method
 * and asserts Ok, so callers validate before applying. ForgeConfig.Init must run before
 * ForgesState.Init and ForgeState.Init, because both look recipes up in RecipesById, and finished
 * research adds to the shared known set that crafting requires.
 */
using System.Collections.Generic;
using GameLogic;
using GameLogic.Base;
using GameLogic.Battle;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using GameLogic.Forge;
using GameLogic.Inbox;
using GameLogicSupport.Json;
using JetBrains.Annotations;

namespace GameLogic.Social {
  /// <summary>
  /// Plain data filled by the Json serializer; nothing here checks ChatMessageLength or indexes
  /// ChatRooms.
  /// </summary>
  public sealed class SocialConfig {
    [Json]
    public int ChatMessageLength;
    [Json]
    public List<ChatRoomDef> ChatRooms;
  }

  public sealed class ChatRoomDef {
    [Json]
    public string Id;
    [Json]
    public string Language;
    [Json]
    public string Name;
  }
}

namespace GameLogic.Forge {
  /// <summary>
  /// Recipes comes from JSON, while RecipesById stays empty until Init fills it.
  /// </summary>
  public sealed class ForgeConfig {
    [Json] public List<ForgeRecipeDef> Recipes;
    public readonly Dictionary<string, ForgeRecipeDef> RecipesById = new Dictionary<string, ForgeRecipeDef>();

    /// <summary>
    /// Initializes every recipe's crafting cost against the items config, then indexes recipes by
    /// ItemId for the lookups done by ForgesState and ForgeState.
    /// </summary>
    public void Init(ItemsConfig items) {
      foreach (var recipe in Recipes) {
        recipe.Init(items);
      }

      foreach (var recipe in Recipes) {
        // Indexer assignment means a duplicate ItemId raises no error; the later entry in Recipes
        // replaces the earlier one.
        RecipesById[recipe.ItemId] = recipe;
      }
    }
  }

  /// <summary>
  /// One forge recipe keyed by ItemId; the times and skip prices are passed directly to
  /// YieldNotificationTimer.Start when research or crafting begins.
  /// </summary>
  public sealed class ForgeRecipeDef {
    [Json]
    public string ItemId;
    [Json]
    public int BuildingLevel;
    [Json]
    public ResourceBundle ResearchCost;
    [Json]
    public int ResearchTime;
    [Json]
    public int ResearchTimeSkipPrice;
    [Json]
    public Cost CraftingCost;
    [Json]
    public int CraftingTime;
    [Json]
    public int CraftingTimeSkipPrice;
    [Json]
    public bool Rare;

    /// <summary>
    /// Only CraftingCost is initialized against the items config; ResearchCost is used as loaded.
    /// </summary>
    public void Init(ItemsConfig items) {
        CraftingCost.Init(items);
    }
  }

  /// <summary>
  /// Raised by ForgeState.CheckCompletion when a crafting job's timer finishes, with event type
  /// ForgeCraftingFinished.
  /// </summary>
  public sealed class ResearchedRecipeCompleted : GameProgressEvent {
    public readonly ForgeRecipeDef Recipe;

    public ResearchedRecipeCompleted(ForgeRecipeDef recipe) {
      Recipe = recipe;
    }

    public override GameProgressEventType EventType => GameProgressEventType.ForgeCraftingFinished;
  }

  /// <summary>
  /// Raised by ForgeState.CheckCompletion when a research job's timer finishes.
  /// </summary>
  public sealed class ResearchRecipeCompleted : GameProgressEvent {
    public readonly ForgeRecipeDef Recipe;

    public ResearchRecipeCompleted(ForgeRecipeDef recipe) {
      Recipe = recipe;
    }

    public override GameProgressEventType EventType => GameProgressEventType.ForgeRecipeResearched;
  }

  /// <summary>
  /// _knownRecipeIds is the saved form and _knownRecipes the lookup rebuilt from it in Init;
  /// AddKnownRecipe updates both together.
  /// </summary>
  public sealed class ForgesState : FeatureState {
    [Json] List<string> _knownRecipeIds;
    Dictionary<string, ForgeRecipeDef> _knownRecipes;
    BuildingsManager _buildings;

    /// <summary>
    /// For a new save the id list starts empty; otherwise it comes from deserialization and is
    /// resolved against the config's RecipesById.
    /// </summary>
    public void Init(State state, BuildingsManager buildings, bool isNew) {
      if (isNew) {
        _knownRecipeIds = new List<string>();
      }

      _knownRecipes = Utilities.GetValuesOrThrow(_knownRecipeIds, state.Config.Forge.RecipesById);

      _buildings = buildings;
    }

    /// <summary>
    /// Nothing here stops an id from being listed twice; AddNewRecipes checks first, and
    /// FinishResearch relies on ValidateResearchRecipe having rejected known recipes.
    /// </summary>
    public void AddKnownRecipe(ForgeRecipeDef recipe) {
      _knownRecipeIds.Add(recipe.ItemId);
      _knownRecipes[recipe.ItemId] = recipe;
    }

    public bool IsRecipeKnown(string recipeId) => _knownRecipes.ContainsKey(recipeId);

    /// <summary>
    /// Returns null for an unknown id, which ValidateCrafting treats as "not learned yet".
    /// </summary>
    public ForgeRecipeDef GetKnownRecipe(string recipeId) {
      ForgeRecipeDef recipe;
      return _knownRecipes.TryGetValue(recipeId, out recipe) ? recipe : null;
    }

    public ForgeRecipeDef GetKnownRecipeOrThrow(string recipeId) => Utilities.GetValueOrThrow(recipeId, _knownRecipes);

    /// <summary>
    /// Scans every forge building and reports whether any of them is researching this recipe, so
    /// two forges cannot research the same recipe at once.
    /// </summary>
    public bool IsRecipeBeingResearched(string recipeId) {
      List<IBuildingState> forgeStates = _buildings.GetBuildingsOfType("forge", false);

      foreach (var forgeState in forgeStates) {
        var state = (IForgeState)forgeState;

        if (state.Action == ForgeAction.Researching && state.ActiveRecipe.ItemId == recipeId) {
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Resolves the slot id to a building, asserts it is active, then casts it; the cast throws
    /// InvalidCastException if that slot holds a different building type.
    /// </summary>
    ForgeState GetForge(string forgeId) {
      BuildingState buildingState = Utilities.GetValueOrThrow(forgeId, _buildings.Buildings);
      Utilities.Assert(buildingState.Active, "Forges.cs:58");

      return (ForgeState)buildingState;
    }

    /// <summary>
    /// The forge handlers only locate the forge, and the forge methods assert their own validation.
    /// </summary>
    public void ResearchRecipeStart(ForgeResearchRecipe op) =>
      GetForge(op.SlotId).StartResearch(op.ItemId);

    public void ResearchRecipeFinish(ForgeFinishResearch op) =>
      GetForge(op.SlotId).FinishResearch();

    public void CraftingStart(ForgeStartCrafting op) =>
      GetForge(op.SlotId).StartCrafting(op.ItemId);

    public void CraftingAmountChange(ForgeChangeCraftingAmount op) =>
      GetForge(op.SlotId).ChangeCraftingAmount(op.Change);

    public void FinishTimerSkip(ForgeSkipTimer op) =>
      GetForge(op.SlotId).SkipFinishTimer();

    public void CancelActivity(ForgeCancelActivity op) =>
      GetForge(op.SlotId).CancelActivity();

    /// <summary>
    /// Known ids are skipped, so repeating a list adds nothing. A recipe listed twice is added
    /// once, because AddKnownRecipe updates _knownRecipes before the next check.
    /// </summary>
    public void AddNewRecipes(List<ForgeRecipeDef> recipes) {
      foreach (ForgeRecipeDef recipe in recipes) {
        if (!_knownRecipes.ContainsKey(recipe.ItemId)) {
          AddKnownRecipe(recipe);
        }
      }
    }
  }

  /// <summary>
  /// Only Action, _activeRecipeId and the timer are serialized. ActiveRecipe is rebuilt in Init,
  /// and _completionReported starts false on a loaded forge.
  /// </summary>
  public sealed class ForgeState : BuildingState, IBuildingState, IForgeState {
    ForgesState _featureState;
    ForgeConfig _config;
    [Json] YieldNotificationTimer _actionTimer;
    [Json(Optional = true)]
    string _activeRecipeId;

    bool _completionReported;

    public ForgeState() {
    }

    public ForgeState(Area area, string slotId) : base(area, slotId) {
    }

    public override BuildingType TypeOfBuilding => BuildingType.Forge;
    /// <summary>
    /// Any activity or an upgrade in progress makes the forge busy, which blocks starting research
    /// or crafting.
    /// </summary>
    public override bool Busy => Action != ForgeAction.Idle || Upgrading;

    [Json]
    public ForgeAction Action { get; private set; }

    public ForgeRecipeDef ActiveRecipe { get; private set; }

    public Timer FinishTimer => _actionTimer;

    /// <summary>
    /// ActiveRecipe is re-resolved from the saved id because only the id is stored. A timer is
    /// created when none was loaded, and then initialized with the game state.
    /// </summary>
    protected override void Init() {
      _config = _state.Config.Forge;
      _featureState = _state.Forges;

      ActiveRecipe = Utilities.GetValueOrDefault(_activeRecipeId, _config.RecipesById);

      if (_actionTimer == null) {
        _actionTimer = new YieldNotificationTimer();
      }
      _actionTimer.Init(_state);
    }

    /// <summary>
    /// Checks run in this order: busy, already known or being researched in any forge, building
    /// level, then research cost. For example, a level 2 forge and a recipe with BuildingLevel 3
    /// give ForgeLevelTooLow.
    /// </summary>
    public OperationResult ValidateResearchRecipe(string recipeId) {
      if (Busy) {
        return OperationResult.InvalidForgeState;
      }

      if (_featureState.IsRecipeKnown(recipeId) || _featureState.IsRecipeBeingResearched(recipeId)) {
        return OperationResult.InvalidForgeRecipeState;
      }

      ForgeRecipeDef recipeToResearch = Utilities.GetValueOrThrow(recipeId, _config.RecipesById);

      if (Level < recipeToResearch.BuildingLevel) {
        return OperationResult.ForgeLevelTooLow;
      }

      OperationResult researchResult = recipeToResearch.ResearchCost.CheckRequirements(_state);

      if (researchResult != OperationResult.Ok) {
        return researchResult;
      }

      return OperationResult.Ok;
    }

    /// <summary>
    /// The research cost is consumed before the timer starts. Clearing _completionReported lets
    /// CheckCompletion raise the finish event once for this new job.
    /// </summary>
    public void StartResearch(string recipeId) {
      Utilities.AssertEqual(ValidateResearchRecipe(recipeId), OperationResult.Ok, "ForgeState.cs:53");

      ForgeRecipeDef recipeToResearch = Utilities.GetValueOrThrow(recipeId, _config.RecipesById);
      recipeToResearch.ResearchCost.Consume(_state);

      _activeRecipeId = recipeId;
      ActiveRecipe = recipeToResearch;

      _actionTimer.Start(recipeToResearch.ResearchTime, recipeToResearch.ResearchTimeSkipPrice, 0L);
      Action = ForgeAction.Researching;
      _completionReported = false;

      _state.RaiseEvent(new BuildingStateChanged(Slot, false));
    }

    /// <summary>
    /// Research can only be finished after its timer has run out; skipping the timer is the way to
    /// finish it early.
    /// </summary>
    public OperationResult ValidateResearchFinished() {
      if (Action != ForgeAction.Researching || !_actionTimer.Finished) {
        return OperationResult.InvalidForgeState;
      }

      return OperationResult.Ok;
    }

    /// <summary>
    /// Moves the recipe into the shared known set, then returns this forge to idle with a cleared
    /// timer.
    /// </summary>
    public void FinishResearch() {
      Utilities.AssertEqual(ValidateResearchFinished(), OperationResult.Ok, "ForgeState.cs:72");

      _featureState.AddKnownRecipe(ActiveRecipe);
      _activeRecipeId = null;
      ActiveRecipe = null;
      Action = ForgeAction.Idle;
      _actionTimer.Clear();

      _state.RaiseEvent(new BuildingStateChanged(Slot, false));
    }

    /// <summary>
    /// Unlike research, crafting requires the recipe to be already known through ForgesState. The
    /// level and cost checks match those for research.
    /// </summary>
    public OperationResult ValidateCrafting(string recipeId) {
      if (Busy) {
        return OperationResult.InvalidForgeState;
      }

      ForgeRecipeDef recipe = _featureState.GetKnownRecipe(recipeId);

      if (recipe == null) {
        return OperationResult.InvalidForgeRecipeState;
      }

      if (Level < recipe.BuildingLevel) {
        return OperationResult.ForgeLevelTooLow;
      }

      OperationResult requirementsCheck = recipe.CraftingCost.CheckRequirements((IInventory)_state);

      if (requirementsCheck != OperationResult.Ok) {
        return requirementsCheck;
      }

      return OperationResult.Ok;
    }

    public void StartCrafting(string recipeId) {
      Utilities.AssertEqual(ValidateCrafting(recipeId), OperationResult.Ok, "ForgeState.cs:94");

      ForgeRecipeDef recipeToCraft = _featureState.GetKnownRecipeOrThrow(recipeId);
      recipeToCraft.CraftingCost.Consume(_state);

      _activeRecipeId = recipeId;
      ActiveRecipe = recipeToCraft;

      _actionTimer.Start(recipeToCraft.CraftingTime, recipeToCraft.CraftingTimeSkipPrice, 0L);
      Action = ForgeAction.Crafting;
      _completionReported = false;

      _state.RaiseEvent(new BuildingStateChanged(Slot, false));
    }

    /// <summary>
    /// A decrement is allowed only while the timer can lower its total and the refunded cost fits
    /// in the inventory. An increment needs one more full crafting cost, and any other value is
    /// rejected.
    /// </summary>
    public OperationResult ValidateChangeCraftingAmount(CraftingAmountChange change) {
      if (Action != ForgeAction.Crafting) {
        return OperationResult.InvalidForgeState;
      }

      switch (change) {
        case CraftingAmountChange.Decrement:
          return _actionTimer.CanDecrementTotalAmount
            ? ActiveRecipe.CraftingCost.CheckReimbursementFitsInInventory(_state)
            : OperationResult.InvalidForgeState;

        case CraftingAmountChange.Increment:
          return ActiveRecipe.CraftingCost.CheckRequirements((IInventory)_state);
        default:
          return OperationResult.InvalidForgeState;
      }
    }

    /// <summary>
    /// Each step changes the queued amount by one and moves one iteration of cost. For example,
    /// crafting 3 and incrementing gives 4 runs and consumes a fourth cost.
    /// </summary>
    public void ChangeCraftingAmount(CraftingAmountChange change) {
      Utilities.AssertEqual(ValidateChangeCraftingAmount(change), OperationResult.Ok, "ForgeState.cs:120");

      switch (change) {
        case CraftingAmountChange.Decrement:
          _actionTimer.DecrementTotalAmount();
          ActiveRecipe.CraftingCost.DeconsumeOneIteration(_state);
          break;
        case CraftingAmountChange.Increment:
          _actionTimer.IncrementTotalAmount();
          ActiveRecipe.CraftingCost.Consume(_state);
          break;
      }
    }

    /// <summary>
    /// Collection applies only to crafting jobs with collectible output; finished research goes
    /// through ValidateResearchFinished instead.
    /// </summary>
    public OperationResult ValidateCollect() =>
      Action == ForgeAction.Crafting &&
      _actionTimer.CanCollect
        ? OperationResult.Ok
        : OperationResult.InvalidForgeState;

    /// <summary>
    /// With forceResolveRemainingTime the base update runs and nothing is collected. Otherwise
    /// collection must be valid, and the assertion fails if it is not.
    /// </summary>
    public override OperationResult Update(bool forceResolveRemainingTime) {
      base.Update(forceResolveRemainingTime);

      if (forceResolveRemainingTime) {
        return OperationResult.Ok;
      }

      Utilities.AssertEqual(ValidateCollect(), OperationResult.Ok, "ForgeState.cs:145");

      // Every completed item is collected and reported to missions. If the timer is still running,
      // its amount is reduced by what was collected so those items are not collected twice;
      // otherwise the job ends and the forge goes idle.
      int completedAmount = _actionTimer.CompletedAmount;
      _state.CollectForgeCraftedItems(_activeRecipeId, completedAmount);
      _state.MissionsState.NotifyItemsCrafted(new ForgeItemsCrafted(completedAmount));

      if (!_actionTimer.Finished) {
        _actionTimer.AdjustAmountByCollectedAmount(completedAmount);
      }
      else {
        _activeRecipeId = null;
        ActiveRecipe = null;
        Action = ForgeAction.Idle;
        _actionTimer.Clear();
      }

      _state.RaiseEvent(new BuildingStateChanged(Slot, false));

      return OperationResult.Ok;
    }

    /// <summary>
    /// Runs CheckCompletion right after skipping, so the finish event is raised at once rather than
    /// on a later check.
    /// </summary>
    public void SkipFinishTimer() {
      Utilities.AssertNotEqual(Action, ForgeAction.Idle, "ForgeState.cs:166");

      _actionTimer.Skip();

      CheckCompletion();
    }

    /// <summary>
    /// Returns true only the first time a finished timer is seen for the current job, and only when
    /// the base check also passes; _completionReported blocks repeats.
    /// </summary>
    public override bool CheckCompletion() {
      if (!base.CheckCompletion()) {
        return false;
      }

      if (!_actionTimer.Finished || _completionReported) {
        return false;
      }

      if (Action == ForgeAction.Researching) {
        _state.RaiseEvent(new ResearchRecipeCompleted(ActiveRecipe));
      }
      else if (Action == ForgeAction.Crafting) {
        _state.RaiseEvent(new ResearchedRecipeCompleted(ActiveRecipe));
      }

      _completionReported = true;

      return true;
    }

    /// <summary>
    /// If the timer can lower its total, only one queued unit is removed and the method returns
    /// without raising BuildingStateChanged. Otherwise the whole job is dropped and the forge goes
    /// idle.
    /// </summary>
    public void CancelActivity() {
      if (_actionTimer.CanDecrementTotalAmount) {
        _actionTimer.DecrementTotalAmount();
        return;
      }
      Action = ForgeAction.Idle;
      _activeRecipeId = null;
      ActiveRecipe = null;
      _actionTimer.Clear();

      _state.RaiseEvent(new BuildingStateChanged(Slot, false));
    }

    /// <summary>
    /// Building-level cancel operations are refused while the forge has any research or crafting
    /// activity.
    /// </summary>
    public override OperationResult ValidateCancelOperations() {
      OperationResult baseResult = base.ValidateCancelOperations();

      if (baseResult != OperationResult.Ok) {
        return baseResult;
      }

      return Action != ForgeAction.Idle ? OperationResult.InvalidForgeState : OperationResult.Ok;
    }

    /// <summary>
    /// The base cancel runs first; an active forge still returns InvalidForgeState after it.
    /// </summary>
    public override OperationResult CancelOperations(bool supressRefund) {
      OperationResult baseResult = base.CancelOperations(supressRefund);

      if (baseResult != OperationResult.Ok) {
        return baseResult;
      }

      return Action != ForgeAction.Idle ? OperationResult.InvalidForgeState : OperationResult.Ok;
    }

    /// <summary>
    /// A result is pending when research is finished or crafted items can be collected, never
    /// during an upgrade.
    /// </summary>
    public override bool HasPendingResult() {
      if (Upgrading) {
        return false;
      }

      return ValidateResearchFinished() == OperationResult.Ok || ValidateCollect() == OperationResult.Ok;
    }
  }

  /// <summary>
  /// SlotId picks the forge building, and ItemId is the recipe id, which is also the crafted item's
  /// id.
  /// </summary>
  public sealed class ForgeResearchRecipe : Operation {
    [Json] public string SlotId;
    [Json] public string ItemId;

    public override OperationType OperationType => OperationType.StartForgeResearch;
  }

  public sealed class ForgeFinishResearch : Operation {
    [Json] public string SlotId;

    public override OperationType OperationType => OperationType.FinishForgeResearch;
  }

  public sealed class ForgeStartCrafting : Operation {
    [Json] public string SlotId;
    [Json] public string ItemId;

    public override OperationType OperationType => OperationType.StartForgeCrafting;
  }

  public sealed class ForgeChangeCraftingAmount : Operation {
    [Json] public string SlotId;
    [Json] public CraftingAmountChange Change;

    public override OperationType OperationType => OperationType.ChangeForgeCraftingAmount;
  }

  public sealed class ForgeSkipTimer : Operation {
    [Json] public string SlotId;

    public override OperationType OperationType => OperationType.SkipForgeTimer;
  }

  public sealed class ForgeCancelActivity : Operation {
    [Json] public string SlotId;

    public override OperationType OperationType => OperationType.CancelForgeActivity;
  }
}

namespace GameLogic.Inbox {
  /// <summary>
  /// Shared base for mail operations; MailId identifies the mail being processed.
  /// </summary>
  public abstract class PlayerMailOperationProcessed : Operation {
    [Json] public string MailId;

    protected PlayerMailOperationProcessed() {}
  }
}
