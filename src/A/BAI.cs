/*
 * Runs one forge's research and crafting jobs as a state machine on Action: Idle, Researching or
 * Crafting. Each Start method asserts that its check (GF or SF) returns Ok, pays through the
 * recipe's cost object, stores the recipe id and restarts the shared GameTimer. YF and TF gate
 * completion and collection, and finishing a job or cancelling its last unit returns the forge to
 * Idle. UA rebuilds the configuration, the recipe from its saved id and the timer, and the other
 * methods depend on that. Starting, finishing and collecting raise BuildingUpdatedEvent, and ZA
 * raises it once per finished timer through _finishedEventRaised.
 */
using GameLogic;
using GameLogic.Base;
using GameLogic.Forge;
using GameLogic.Tutorials;
using GameLogicSupport.Json;

namespace A
{
    /// <summary>
    /// A forge: holds one research or crafting job, its recipe, its timer and the current action.
    /// Only the timer and the recipe id are saved; the recipe is found again from the id on load.
    /// </summary>
    public sealed class BAI : BuildingState, HZF, MAI
    {
        /// <summary>
        /// Forge config taken from IA in UA; FindRecipe searches its recipes, so nothing can be
        /// looked up before UA runs.
        /// </summary>
        private DAI _configuration;

        /// <summary>
        /// Saved timer of the current job; UA hands it IA and creates it when none was loaded.
        /// </summary>
        [Json]
        private GameTimer _actionTimer;
        /// <summary>
        /// Saved id of the active recipe, null when no job runs; UA turns it back into
        /// ActiveRecipe.
        /// </summary>
        [Json(Optional = true)]
        private string _activeRecipeId;

        /// <summary>
        /// Kept only in memory; each Start clears it so that ZA reports the new job's finish once.
        /// </summary>
        private bool _finishedEventRaised;

        public BAI()
        {
        }

        public BAI(MPF config, string slot) : base(config, slot)
        {
        }

        public override BuildingType TypeOfBuilding
        {
            get { return BuildingType.Forge; }
        }

        /// <summary>
        /// Busy while researching, crafting or being upgraded or converted.
        /// </summary>
        public new bool PA
        {
            get { return Action != ForgeAction.Idle || NA; }
        }

        /// <summary>
        /// Saved kind of the current job; every path back to Idle also clears the recipe and resets
        /// the timer.
        /// </summary>
        [Json]
        public ForgeAction Action { get; private set; }

        /// <summary>
        /// Recipe of the current job, rebuilt from _activeRecipeId; null when idle.
        /// </summary>
        public NAI ActiveRecipe { get; private set; }

        /// <summary>
        /// The job's timer exposed through the TNF interface.
        /// </summary>
        public TNF HF
        {
            get { return _actionTimer; }
        }

        protected override void UA()
        {
            _configuration = IA.Config.Forge;
            // A null id means no job, so the lookup is skipped.
            ActiveRecipe = _activeRecipeId == null ? null : FindRecipe(_activeRecipeId);
            // A save without a timer gets a fresh one, so the timer is never null after UA.
            if (_actionTimer == null)
            {
                _actionTimer = new GameTimer();
            }
            _actionTimer.OA(IA);
        }

        private NAI FindRecipe(string itemId)
        {
            // Matches on ItemId; List.Find returns the first match or null, and the result goes to
            // XUF with a location tag.
            var recipe = _configuration.Recipes.Find(each => each.ItemId == itemId);
            XUF.UA(recipe, "ForgeState.cs:40");
            return recipe;
        }

        public OperationResult GF(string itemId)
        {
            // A running job, upgrade or conversion blocks research (see PA).
            if (PA)
            {
                return OperationResult.InvalidForgeState;
            }
            // A recipe already known, or being researched in any forge, cannot be researched again.
            if (IA.MA.KA(itemId) || IA.MA.IA(itemId))
            {
                return OperationResult.InvalidForgeRecipeState;
            }
            var recipe = FindRecipe(itemId);
            // Example: a recipe with BuildingLevel 3 is refused at Level 2 with ForgeLevelTooLow.
            if (Level < recipe.BuildingLevel)
            {
                return OperationResult.ForgeLevelTooLow;
            }
            // Affordability is checked last, and the cost's AA result is returned unchanged, Ok
            // included.
            return recipe.ResearchCost.AA(IA);
        }

        public void StartResearch(string itemId)
        {
            // Repeats GF through XUF.SA, so callers should have got Ok from GF before calling.
            XUF.SA(GF(itemId), OperationResult.Ok, "ForgeState.cs:53");
            var recipe = FindRecipe(itemId);
            // Pays the research cost before the job is recorded and the timer starts.
            recipe.ResearchCost.FA(IA);
            _activeRecipeId = itemId;
            ActiveRecipe = recipe;
            // Starts the timer with the research time and its skip price.
            _actionTimer.XA(recipe.ResearchTime, recipe.ResearchTimeSkipPrice);
            Action = ForgeAction.Researching;
            // Cleared so that ZA reports this job's finish once.
            _finishedEventRaised = false;
            IA.XI(new BuildingUpdatedEvent(Slot));
        }

        public OperationResult YF()
        {
            // Completion needs a research job whose timer has finished.
            if (Action != ForgeAction.Researching || !_actionTimer.Finished)
            {
                return OperationResult.InvalidForgeState;
            }
            return OperationResult.Ok;
        }

        public void CompleteResearch()
        {
            XUF.SA(YF(), OperationResult.Ok, "ForgeState.cs:72");
            // The recipe is recorded as known before the active recipe is cleared.
            IA.Forges.EA(ActiveRecipe);
            _activeRecipeId = null;
            ActiveRecipe = null;
            Action = ForgeAction.Idle;
            // PA resets the timer for the next job.
            _actionTimer.PA();
            IA.XI(new BuildingUpdatedEvent(Slot));
        }

        public OperationResult SF(string itemId)
        {
            if (PA)
            {
                return OperationResult.InvalidForgeState;
            }
            // Crafting needs a researched recipe.
            var recipe = IA.MA.AA(itemId);
            // Unlike GF, the recipe comes from IA.MA rather than the config, and a null result
            // refuses the craft.
            if (recipe == null)
            {
                return OperationResult.InvalidForgeRecipeState;
            }
            if (Level < recipe.BuildingLevel)
            {
                return OperationResult.ForgeLevelTooLow;
            }
            // FreeCrafting waives only the cost.
            if (IA.PA.JA(GameLogicModifier.FreeCrafting))
            {
                return OperationResult.Ok;
            }
            return recipe.CraftingCost.AA(IA);
        }

        public void StartCrafting(string itemId)
        {
            XUF.SA(SF(itemId), OperationResult.Ok, "ForgeState.cs:94");
            var recipe = IA.MA.FA(itemId);
            // FreeCrafting is checked again so that the cost is skipped exactly when SF skipped
            // its cost check.
            if (!IA.PA.JA(GameLogicModifier.FreeCrafting))
            {
                recipe.CraftingCost.FA(IA);
            }
            _activeRecipeId = itemId;
            ActiveRecipe = recipe;
            // The timer also holds the batch size that WF and ChangeCraftingAmount change.
            _actionTimer.XA(recipe.CraftingTime, recipe.CraftingTimeSkipPrice);
            Action = ForgeAction.Crafting;
            _finishedEventRaised = false;
            IA.XI(new BuildingUpdatedEvent(Slot));
        }

        public OperationResult WF(CraftingAmountChange change)
        {
            // Only a running craft can change size.
            if (Action != ForgeAction.Crafting)
            {
                return OperationResult.InvalidForgeState;
            }
            switch (change)
            {
                case CraftingAmountChange.Decrement:
                    // One unit less refunds one unit's cost, which has to fit in storage.
                    return _actionTimer.CanDecrementTotalAmount ? ActiveRecipe.CraftingCost.IA(IA) : OperationResult.InvalidForgeState;
                case CraftingAmountChange.Increment:
                    // One unit more is paid like a new job.
                    return ActiveRecipe.CraftingCost.AA(IA);
                default:
                    // Any other change value is refused.
                    return OperationResult.InvalidForgeState;
            }
        }

        public void ChangeCraftingAmount(CraftingAmountChange change)
        {
            // Re-runs WF. A decrement removes one unit and then refunds its cost (JA); an
            // increment adds one and pays (FA).
            XUF.SA(WF(change), OperationResult.Ok, "ForgeState.cs:120");
            switch (change)
            {
                case CraftingAmountChange.Decrement:
                    _actionTimer.QA();
                    ActiveRecipe.CraftingCost.JA(IA);
                    break;
                case CraftingAmountChange.Increment:
                    _actionTimer.LA();
                    ActiveRecipe.CraftingCost.FA(IA);
                    break;
            }
        }

        public OperationResult TF()
        {
            // Collectable only while crafting and when the timer has units ready; research ends
            // through CompleteResearch instead.
            return Action == ForgeAction.Crafting && _actionTimer.CanCollect ? OperationResult.Ok : OperationResult.InvalidForgeState;
        }

        /// <summary>
        /// Collects the crafted items; as part of an upgrade (collectAll) nothing is handed out here.
        /// </summary>
        public override OperationResult CF(bool collectAll)
        {
            // The base collection runs first in both cases.
            base.CF(collectAll);
            if (collectAll)
            {
                return OperationResult.Ok;
            }
            XUF.SA(TF(), OperationResult.Ok, "ForgeState.cs:145");
            // Example: in a batch of 5 with 2 done, 2 items are handed out, and DA leaves the 3
            // still running on the timer.
            var completed = _actionTimer.CompletedAmount;
            // The same count goes to the inventory, the item-gained event and the crafting
            // mission.
            IA.InventoryState.IA(_activeRecipeId, completed);
            IA.XI(new AII(new GameLogic.Items.Item(IA.Config.Inventory.Items[_activeRecipeId], completed), completed));
            IA.MissionsState.WA(new ForgeItemsCrafted(completed));
            // A running batch keeps going without the collected units; a finished one frees the forge.
            if (!_actionTimer.Finished)
            {
                _actionTimer.DA(completed);
            }
            else
            {
                _activeRecipeId = null;
                ActiveRecipe = null;
                Action = ForgeAction.Idle;
                _actionTimer.PA();
            }
            IA.XI(new BuildingUpdatedEvent(Slot));
            return OperationResult.Ok;
        }

        public void SkipTimer()
        {
            XUF.WA(Action, ForgeAction.Idle, "ForgeState.cs:166");
            // After NA on the timer, ZA is called so that a finished job is reported at once.
            _actionTimer.NA();
            ZA();
        }

        /// <summary>
        /// True only the first time the job's timer is seen finished.
        /// </summary>
        public override bool ZA()
        {
            // A false from the base building suppresses the forge's finish event.
            if (!base.ZA())
            {
                return false;
            }
            // A timer still running or a finish already reported both return false, so each finish
            // raises one event.
            if (!_actionTimer.Finished || _finishedEventRaised)
            {
                return false;
            }
            _finishedEventRaised = true;
            IA.XI(new BuildingUpdatedEvent(Slot));
            return true;
        }

        /// <summary>
        /// Drops one queued unit while more remain; the last one clears the job. Nothing is refunded.
        /// </summary>
        public void CancelActivity()
        {
            // Example: a batch of 3 drops to 2 without an event; with one unit left, the whole job
            // is cleared and an event is raised.
            if (_actionTimer.CanDecrementTotalAmount)
            {
                _actionTimer.QA();
                return;
            }
            Action = ForgeAction.Idle;
            _activeRecipeId = null;
            ActiveRecipe = null;
            _actionTimer.PA();
            IA.XI(new BuildingUpdatedEvent(Slot));
        }

        public override OperationResult BA()
        {
            // A base refusal wins; otherwise the forge must be idle.
            var result = base.BA();
            if (result != OperationResult.Ok)
            {
                return result;
            }
            return Action == ForgeAction.Idle ? OperationResult.Ok : OperationResult.InvalidForgeState;
        }

        public override OperationResult KF(bool toAdvanced)
        {
            // A base refusal wins; otherwise the forge must be idle.
            var result = base.KF(toAdvanced);
            if (result != OperationResult.Ok)
            {
                return result;
            }
            return Action == ForgeAction.Idle ? OperationResult.Ok : OperationResult.InvalidForgeState;
        }

        public override bool EF()
        {
            // While NA holds, which also makes PA busy, no action is offered.
            if (NA)
            {
                return false;
            }
            // True when research can complete or crafted units can be collected.
            return YF() == OperationResult.Ok || TF() == OperationResult.Ok;
        }
    }
}
