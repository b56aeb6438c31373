/*
 * Battle state: BattleState data, the raid opponent HBF, HBF lookups by LevelId, the last team id
 * used, and EA and CA.
 */
using GameLogic;
using GameLogic.Map;

namespace A {
  public interface XVF {
    BattleState BattleData {
      get;
    }

    HBF RaidOpponent {
      get;
    }

    HBF IA(LevelId p0);

    HBF JA(LevelId p0);

    OperationResult EA();

    MDF CA();

    int LastTeamIdUsed {
      get;
    }
  }
}
