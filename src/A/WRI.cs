using GameLogic;
using GameLogic.Base;
using GameLogic.TrainingCamp;

namespace A {
  /// <summary>
  /// This mirrors MAI with TrainingCampRecipe and TrainingAmountChange in place of NAI and CraftingAmountChange.
  /// </summary>
  public interface WRI: HZF {
    TrainingCampAction Action {
      get;
    }

    TNF HF {
      get;
    }

    TrainingCampRecipe ActiveRecipe {
      get;
    }

    OperationResult UF(string p0);

    OperationResult YF();

    OperationResult OF(string p0);

    OperationResult XF(TrainingAmountChange p0);

    OperationResult TF();
  }
}
