using System.Collections.Generic;
using GameLogic;

namespace A {
  /// <summary>
  /// AA keys DEI by int, while KA returns them as a list.
  /// </summary>
  public interface LEI {
    List<DEI> KA();

    Dictionary<int, DEI> AA();

    void FA(DEI p0);
  }
}
