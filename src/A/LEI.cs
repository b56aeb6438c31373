using System.Collections.Generic;
using GameLogic;

namespace A {
  /// <summary>
  /// AA keys PvpBattleResult by int, while KA returns them as a list.
  /// </summary>
  public interface LEI {
    List<PvpBattleResult> KA();

    Dictionary<int, PvpBattleResult> AA();

    void FA(PvpBattleResult p0);
  }
}
