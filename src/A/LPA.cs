/*
 * Fills a grid of recipe cells for one building and acts on the chosen cell. WA picks the mode
 * from building.Config.I. When it is set, the grid holds only the building's current recipe, and
 * choosing it reverts the building. Otherwise the grid holds every recipe from controller.TBF(),
 * sorted, plus two placeholder cells, and choosing one applies it. WA must run before the
 * component is enabled, since OnEnable binds the back button to the model.
 */
using System;
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;
using Support;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace A {
    public sealed class LPA : MonoBehaviour {
        // the main stuff

        [FormerlySerializedAs("I"), SerializeField, UsedImplicitly]
        private LRA backButton;

        // the grid stuff

        [FormerlySerializedAs("Z"), SerializeField, UsedImplicitly] private RectTransform gridRoot;
        [FormerlySerializedAs("KA"), SerializeField, UsedImplicitly] private RectTransform cellContainer;

        // the recipe area

        [FormerlySerializedAs("AA"), UsedImplicitly, SerializeField]
        private AYA title;

        [FormerlySerializedAs("FA"), UsedImplicitly, SerializeField]
        private ScrollRect scrollView;

        [FormerlySerializedAs("IA"), SerializeField, UsedImplicitly]
        private Image buildingIcon;

        [FormerlySerializedAs("JA"), UsedImplicitly, SerializeField]
        private AYA upgradeName;

        [FormerlySerializedAs("EA"), UsedImplicitly, SerializeField]
        private AYA levelText;

        // farm only stuff

        [FormerlySerializedAs("CA"), UsedImplicitly, SerializeField]
        private GameObject farmRatesText;

        private TPA model;
        private WNA controller;
        private string buildingId;
        private HZF building;
        private OQF<YPA, CPA> grid;

        [UsedImplicitly]
        private void OnEnable() {
            backButton.TF = model.ZNF;
        }

        [UsedImplicitly]
        private void Update() {
            // The grid exists only after WA, so Update does nothing until then.
            if (grid != null) grid.KF();
        }

        public void WA(TPA state, string id, HZF buildingData, WNA gameController, BaseConfigurationData assets) {
            model = state;
            controller = gameController;
            buildingId = id;
            building = buildingData;

            title.VF(EQF.RA(building.Config.I ? "base.convert.convertback" : "base.convert.choose"));

            var recipes = building.Config.I
                ? new List<MPF> {model.UAI(buildingId, false).Config}
                : new List<MPF>(controller.TBF());

            // Recipes are ordered by the numeric order of the OperationResult that XAI returns for
            // each one on this building.
            if (!building.Config.I)
                recipes.Sort(CompareRecipes);

            buildingIcon.sprite = assets.I[building.Config.Id].I(building.Level);
            upgradeName.VF(EQF.RA(JQF.ZI(building.Config.Id)));
            levelText.VF("level.label", building.Level);
            farmRatesText.SetActive(building.Config.Id.Equals("farm"));

            FillGrid(recipes, assets);
        }

        private void FillGrid(List<MPF> recipes, BaseConfigurationData assets) {
            var cells = new IndexedDictionary<string, YPA>();
            foreach (var recipe in recipes) {
                var id = recipe.Id;

                // Each cell stores the result of the check it would run when chosen, plus a level.
                // Both are taken per recipe or from the building's current recipe, depending on
                // recipe.I.
                var result = recipe.I
                    ? model.XAI(id, buildingId)
                    : model.LAI(buildingId);

                var level = recipe.I ? model.OAI(id) : model.UAI(buildingId, false).Level;

                cells.Add(
                    id,
                    new YPA(
                        recipe,
                        controller.JBF,
                        assets.I[id],
                        result, level,
                        true
                    )
                );
            }

            // Two placeholders under fixed keys follow the real recipes in selection mode.
            if (!building.Config.I) {
                cells.Add("coming_soon_1", YPA.EA());
                cells.Add("coming_soon_2", YPA.EA());
            }

            grid = new OQF<YPA, CPA>(
                cells, cellContainer, scrollView, gridRoot,
                true,
                BindCell
            );
        }

        private void BindCell(int index) {
            // The click handler captures index and reads the recipe from grid.UA at click time.
            grid.UA[index].FA.LF = delegate { OnRecipeSelected(index); };
        }

        private void OnRecipeSelected(int index) {
            if (building.Config.I) {
                RevertRecipe(grid.UA[index].Z.I);
            }
            else {
                ApplyRecipe(grid.UA[index].Z.I);
            }
        }

        private void ApplyRecipe(MPF recipe) {
            var result = model.XAI(recipe.Id, buildingId);
            // An Ok result hands the change to MLF, whose callback closes the view through
            // model.ZNF. Any other result goes to CMF with a retry that runs ApplyRecipe again, so
            // the check is repeated rather than assumed to pass.
            if (result == OperationResult.Ok) {
                controller.MLF(recipe.Id, buildingId, delegate { model.ZNF(); });
                return;
            }

            controller.CMF(recipe, result, () => ApplyRecipe(recipe));
        }

        private void RevertRecipe(MPF recipe) {
            var result = model.LAI(buildingId);
            if (result == OperationResult.Ok) {
                // Reverting closes the view before KQF is told about the building.
                model.ZNF();
                controller.KQF(buildingId);
            }
            else {
                controller.CMF(recipe, result, () => RevertRecipe(recipe));
            }
        }

        public CPA QA(string recipeId) {
            foreach (var cell in grid.UA) {
                // Returns the first cell whose recipe id matches and whose FA is set, or null when
                // none does.
                if (cell.Z.I.Id == recipeId && cell.FA != null) return cell.FA;
            }

            return null;
        }

        private int CompareRecipes(MPF x, MPF y) {
            return model.XAI(x.Id, buildingId).CompareTo(model.XAI(y.Id, buildingId));
        }
    }
}
