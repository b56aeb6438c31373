/*
 * Track collection: a count, lists of TII and UII, a string command JA returning OperationResult,
 * and ONF state.
 */
using System.Collections.Generic;
using GameLogic;

namespace A {
  public interface WII {
    int AA { get; }

    IList<TII> FA();

    IList<UII> IA();

    OperationResult JA(string p0);

    ONF EA { get; }
  }
}
