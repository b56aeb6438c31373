using System.Collections.Generic;
using GameLogic;
using GameLogic.Tutorials;

namespace A {
  /// <summary>
  /// One tutorial flow's state. XA tells whether the flow may still be started; the flow only sees
  /// operations while it is the current tutorial.
  /// </summary>
  public interface AHI {
    bool Started {
      get;
    }

    bool Completed {
      get;
    }

    bool XA {
      get;
    }

    void LA();

    void QA();

    bool DA(GameLogicModifier a);

    void NA(OperationBase a, OperationResult b, List<GNF> c);
  }
}
