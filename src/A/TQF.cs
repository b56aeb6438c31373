/*
 * Eight integer properties plus a Unity RectTransform Prefab, all read-only.
 */
using GameLogic;

namespace A {
  public interface TQF {
    int NA {
      get;
    }

    int PA {
      get;
    }

    int ZA {
      get;
    }

    int VA {
      get;
    }

    int BA {
      get;
    }

    int MA {
      get;
    }

    int KF {
      get;
    }

    int AF {
      get;
    }

    UnityEngine.RectTransform Prefab {
      get;
    }
  }
}
