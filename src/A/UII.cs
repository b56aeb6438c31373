/*
 * Entry with an Id, two TNF timing records in JA and EA, and its TII track in CA.
 */
namespace A {
  public interface UII {
    string Id {
      get;
    }

    TNF JA {
      get;
    }

    TNF EA {
      get;
    }

    TII CA {
      get;
    }
  }
}
