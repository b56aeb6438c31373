/*
 * Extends HZF with flag LF, count DF, commands TF and QF, and integer queries per ResourceType,
 * where FF and IF also take an int.
 */
using GameLogic;

namespace A {
  public interface UHI: HZF {
    bool LF {
      get;
    }

    OperationResult TF();

    void QF();

    int DF {
      get;
    }

    int FF(ResourceType p0, int p1);

    int JF(ResourceType p0);

    int RF(ResourceType p0);

    int IF(ResourceType p0, int p1);
  }
}
