/*
 * Describes a building through getters for its MPF config, level, slot, BuildingType, five boolean
 * flags and a TNF timing record. BA and KF return OperationResult codes, and the remaining methods
 * return integers or a flag, AF per ResourceType. MAI, PPF, UHI and WRI extend it, so every member
 * here is shared by them.
 */
using GameLogic;
using GameLogic.Base;

namespace A {
  public interface HZF {
    MPF Config {
      get;
    }

    int Level {
      get;
    }

    string Slot {
      get;
    }

    bool QA {
      get;
    }

    bool DA {
      get;
    }

    bool NA {
      get;
    }

    bool PA {
      get;
    }

    bool Active {
      get;
    }

    TNF LA {
      get;
    }

    OperationResult BA();

    OperationResult KF(bool p0);

    int AF(ResourceType p0);

    int FF();

    int IF();

    int JF();

    bool EF();

    int RF();

    int MA();

    BuildingType TypeOfBuilding {
      get;
    }
  }
}
