using GameLogic.Map;

namespace A {
  /// <summary>
  /// Progress through the map levels, which are completed in order. IA tells whether a level is
  /// reached (at or before the current one), FA whether it is behind the player, and EA whether
  /// an outpost level is held.
  /// </summary>
  public interface EII {
    LevelId CurrentLevelId {
      get;
    }

    /// <summary>
    /// The number of outposts held.
    /// </summary>
    int CA {
      get;
    }

    bool JA(string p0);

    bool IA(LevelId p0);

    bool FA(LevelId p0);

    bool EA(LevelId p0);
  }
}
