/*
 * Forge building contract extending HZF. It adds the current ForgeAction, a second TNF record in
 * HF and the active NAI recipe. It also adds five commands returning OperationResult, with WF
 * taking a CraftingAmountChange.
 */
using GameLogic;
using GameLogic.Base;
using GameLogic.Forge;

namespace A {
  public interface MAI: HZF {
    ForgeAction Action {
      get;
    }

    TNF HF {
      get;
    }

    NAI ActiveRecipe {
      get;
    }

    OperationResult GF(string p0);

    OperationResult YF();

    OperationResult SF(string p0);

    OperationResult WF(CraftingAmountChange p0);

    OperationResult TF();
  }
}
