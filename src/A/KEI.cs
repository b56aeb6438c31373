/*
 * Exposes experience state: XpLevel, XpProgress, the XpLevelConfig held in EA, and four further
 * integer values.
 */
namespace A {
  public interface KEI {
    int XpLevel {
      get;
    }

    int XpProgress {
      get;
    }

    int FA {
      get;
    }

    int IA {
      get;
    }

    int JA {
      get;
    }

    XpLevelConfig EA {
      get;
    }

    int CA {
      get;
    }
  }
}
