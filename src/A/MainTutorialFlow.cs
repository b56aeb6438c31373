/*
 * Drives the main tutorial. It keeps serialized flags for each sub-goal and a count of skipped
 * timers, and it switches game modifiers on while it applies. PA must supply the state and
 * configuration before LA seeds the starting content. After each operation, NA inspects that
 * operation and marks sub-goals done, so the flags fill in as the player plays. QA sets most flags
 * at once. DA reads SkipTimersCompleted, so free timer skips end once eight skips have been
 * counted.
 */
using GameLogic;
using GameLogic.Characters;
using GameLogic.Map;
using GameLogic.Shop;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A {

  public sealed class MainTutorialFlow : AHI {
    public static string I;
    public static string Z;
    public static string KA;
    public static string AA;
    public static int FA;
    private HNF _state;
    private XNF _config;

    private bool _started;
    private bool _completed;
    private bool _skipTimersCompleted;
    private bool _magicSummonCompleted;
    private bool _heroSummonCompleted;
    private bool _collectIronCompleted;
    private bool _prepareForAscensionCompleted;
    private int _skippedTimers;

    public MainTutorialFlow() {}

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
    public bool SkipTimersCompleted {
      get => _skipTimersCompleted;
      private set => _skipTimersCompleted = value;
    }

    [GameLogicSupport.Json.Json]
    public bool MagicSummonCompleted {
      get => _magicSummonCompleted;
      private set => _magicSummonCompleted = value;
    }

    [GameLogicSupport.Json.Json]
    public bool HeroSummonCompleted {
      get => _heroSummonCompleted;
      private set => _heroSummonCompleted = value;
    }

    [GameLogicSupport.Json.Json]
    public bool CollectIronCompleted {
      get => _collectIronCompleted;
      private set => _collectIronCompleted = value;
    }

    [GameLogicSupport.Json.Json]
    public bool PrepareForAscensionCompleted {
      get => _prepareForAscensionCompleted;
      private set => _prepareForAscensionCompleted = value;
    }

    [GameLogicSupport.Json.Json]
    public int SkippedTimers {
      get => _skippedTimers;
      private set => _skippedTimers = value;
    }

    public bool XA => !Started;

    public void PA(HNF a, XNF b) {
      _state = a;
      _config = b;
    }

    public void LA() {
      Started = true;
      // Marks the story of the province at index 0 as completed and adds the training recipe at
      // index 0 as known. The forge recipe at index 0 goes to the forge state's EA.
      _state.TutorialsState.ProvinceStoryState.CompletedProvinceIdStories.Add(_config.Map.Provinces.GetAt(0).Key);
      _state.TrainingCamps.AddKnownRecipe(_config.TrainingCamp.Recipes.GetAt(0).Value);
      _state.Forges.EA(_config.Forge.Recipes[0]);
      // Applies three costs to the state through JA: the training cost of the first training
      // recipe, the crafting cost of the first forge recipe, and the ascension cost for the
      // archer's rarity at step 2, taken for the archer's element.
      var a = _config.TrainingCamp.Recipes.GetAt(0).Value.TrainingCost;
      a.JA(_state);
      var b = _config.Forge.Recipes[0].CraftingCost;
      b.JA(_state);
      var c = _config.Battle.Heroes["nomad_female_archer"];
      var d = _config.HeroAscension.RecipesByPair[new RarityAscensionPairId(c.Rarity, 2)];
      var e = d.CostsByElement[c.Element];
      e.JA(_state);
      // Adds one of each of three named heroes through HeroesState.BA.
      _state.HeroesState.BA("nordic_female_scout", 1);
      _state.HeroesState.BA("cultist_thief", 1);
      _state.HeroesState.BA("oriental_warrior", 1);
    }

    /// <summary>
    /// Sets Started and five completion flags, but leaves PrepareForAscensionCompleted and
    /// SkippedTimers unchanged.
    /// </summary>
    public void QA() {
      Started = true;
      Completed = true;
      SkipTimersCompleted = true;
      MagicSummonCompleted = true;
      HeroSummonCompleted = true;
      CollectIronCompleted = true;
    }

    public bool DA(GameLogicModifier a) {
      switch (a) {
        case GameLogicModifier.FreeMagicSummon:
        case GameLogicModifier.FreeHeroSummon:
        case GameLogicModifier.FreeBattle:
        case GameLogicModifier.FreeBattleContinue:
        case GameLogicModifier.FreeTraining:
        case GameLogicModifier.FreeCrafting:
          return true;
        // Free skips stay on only until SkipTimersCompleted is set, which NA does at eight skips.
        case GameLogicModifier.FreeSkipTimers:
          return !SkipTimersCompleted;
        default:
          return false;
      }
    }

    /// <summary>
    /// Reacts only to the operation itself. It switches on OperationType and casts the operation to
    /// the class that matches that case.
    /// </summary>
    public void NA(OperationBase a, GameLogic.OperationResult b, System.Collections.Generic.List<GNF> c) {
      switch (a.OperationType) {
        case GameLogic.OperationType.PurchaseProduct:
          // A purchase completes the magic summon goal or the hero summon goal, depending on which
          // lottery product id it carries.
          if (!MagicSummonCompleted && ((PurchaseProductOperation)a).ProductId == _config.Shop.Lottery.MagicLotteryProductId) {
            MagicSummonCompleted = true;
          }
          if (!HeroSummonCompleted && ((PurchaseProductOperation)a).ProductId == _config.Shop.Lottery.HeroLotteryProductId) {
            HeroSummonCompleted = true;
          }
          break;
        case GameLogic.OperationType.CollectResources:
          // Any resource collection counts, whatever resource is collected.
          if (!CollectIronCompleted) {
            CollectIronCompleted = true;
          }
          break;
        case GameLogic.OperationType.SkipBuildingTimer:
          // Counts every timer skip. For example, the eighth skip brings SkippedTimers to 8 and
          // sets SkipTimersCompleted; later skips keep counting but change nothing else.
          SkippedTimers++;
          if (SkippedTimers >= 8) {
            SkipTimersCompleted = true;
          }
          break;
        case GameLogic.OperationType.UpgradeBuilding:
          var d = _config.Map.Levels[0].I;
          // Only the stronghold upgrade counts, and only while LevelId.EqualsImpl holds for the current
          // level against the first map level.
          if (((UpgradeBuildingOperation)a).Slot == "stronghold" && LevelId.EqualsImpl(_state.BA.CurrentLevelId, d)) {
            _state.QI(_state.BA.CurrentLevelId);
          }
          break;
        case GameLogic.OperationType.StartPveBattle:
          // Fires once, on the first PvE battle start whose level index is 3. The cast requires
          // StartPveBattle operations to be LVF.
          if (!PrepareForAscensionCompleted && ((LVF)a).LevelId.Index == 3) {
            PrepareArcherForAscension();
            PrepareForAscensionCompleted = true;
          }
          break;
      }
    }

    /// <summary>
    /// Sets the owned archer's level to 10. If no archer is found nothing happens, yet NA still
    /// marks the step done.
    /// </summary>
    private void PrepareArcherForAscension() {
      var a = FindArcherHero();
      if (a != null) {
        a.Level = 10;
      }
    }

    /// <summary>
    /// Returns the definition of the first owned hero that has the archer id and whose key
    /// HeroesState.HF accepts, or null if there is none.
    /// </summary>
    private HeroDefinition FindArcherHero() {
      foreach (var a in _state.HeroesState.OwnedIdToHeroDefinitions.Values) {
        if (a.HeroDefinition.Id == "nomad_female_archer" && _state.HeroesState.HF(a.Key)) {
          return a.HeroDefinition;
        }
      }
      return null;
    }
  }
}
