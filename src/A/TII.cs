/*
 * Track entry with a TrackId, an SJI Definition, three integers and a flag.
 */
using GameLogic;

namespace A {
  public interface TII {
    string TrackId {
      get;
    }

    SJI Definition {
      get;
    }

    int AA {
      get;
    }

    int FA {
      get;
    }

    bool IA {
      get;
    }

    int JA {
      get;
    }
  }
}
