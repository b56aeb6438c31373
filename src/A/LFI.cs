/*
 * Item entry with a string Id, an ItemConfig and an integer Amount; QFI.AA returns these in lists.
 */
namespace A {
  public interface LFI {
    string Id {
      get;
    }

    ItemConfig Config {
      get;
    }

    int Amount {
      get;
    }
  }
}
