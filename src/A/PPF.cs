/*
 * Extends HZF with OA, which takes a string and a string collection, and XA, which returns an int
 * for a string sequence.
 */
using System.Collections.Generic;
using GameLogic;

namespace A {
  public interface PPF: HZF {
    OperationResult OA(string p0, ICollection<string> p1);

    int XA(IEnumerable<string> p0);
  }
}
