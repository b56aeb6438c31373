/*
 * Read-only view of player state. Clock values are longs, and gem, food, iron, recruit and trophy
 * counts are ints. Other getters hand out the interfaces defined alongside, such as LMF for heroes
 * and teams, RZF for buildings, KEI for experience, KHI for tutorials, HFI for mail, LEI for
 * battle results and XVF for battle state.
 */
namespace A {
  public interface WNF {
    long Time {
      get;
    }

    long StartTime {
      get;
    }

    UUF Random {
      get;
    }

    int Gems {
      get;
    }

    int Food {
      get;
    }

    int Iron {
      get;
    }

    int Recruits {
      get;
    }

    int Trophies {
      get;
    }

    long LastAllianceChatSeenTime {
      get;
    }

    long UF {
      get;
    }

    /// <summary>
    /// HF, CF, RF and GF share the ONF type, as WF and TF share INF, so only the property name
    /// tells them apart.
    /// </summary>
    ONF HF {
      get;
    }

    ONF CF {
      get;
    }

    ONF RF {
      get;
    }

    ONF GF {
      get;
    }

    DJI QA {
      get;
    }

    LMF AF {
      get;
    }

    QFI IF {
      get;
    }

    XVF ZA {
      get;
    }

    BEI FF {
      get;
    }

    KEI DA {
      get;
    }

    ERI NA {
      get;
    }

    KHI PA {
      get;
    }

    RZF VA {
      get;
    }

    EII BA {
      get;
    }

    WII JF {
      get;
    }

    TEI EF {
      get;
    }

    KFI MA {
      get;
    }

    TRI KF {
      get;
    }

    HFI YF {
      get;
    }

    LEI SF {
      get;
    }

    INF WF {
      get;
    }

    INF TF {
      get;
    }
  }
}
