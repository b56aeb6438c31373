/*
 * Exposes a UB through AA and a boolean FA; XFA extends this contract.
 */
namespace A {
  public interface OFA {
    UB AA {
      get;
    }

    bool FA {
      get;
    }
  }
}
