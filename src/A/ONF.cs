/*
 * Exposes ints from AA and FA, a flag IA, and longs from JA and EA; WNF and WII hold instances.
 */
using GameLogic;

namespace A {
  public interface ONF {
    int AA();

    int FA {
      get;
    }

    bool IA {
      get;
    }

    long JA();

    long EA();
  }
}
