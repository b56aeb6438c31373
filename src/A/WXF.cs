/*
 * Enumerable collection of A with Contains and Count but no mutating members.
 */
using System.Collections.Generic;

namespace A {
  public interface WXF<A>: IEnumerable<A> {
    bool Contains(A item);

    int Count {
      get;
    }
  }
}
