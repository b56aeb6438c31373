/*
 * Timing and amount state for a timed activity. It holds a start time, per-unit duration and skip
 * cost, total and completed amounts, and full duration and skip cost. Flags report skip,
 * decrement, collect, active and finished.
 */
namespace A {
  public interface TNF {
    long StartTime {
      get;
    }

    long UnitDuration {
      get;
    }

    int UnitSkipCost {
      get;
    }

    int TotalAmount {
      get;
    }

    long TA {
      get;
    }

    long FullDuration {
      get;
    }

    int FullSkipCost {
      get;
    }

    long UA {
      get;
    }

    int CurrentSkipCost {
      get;
    }

    bool CanSkip {
      get;
    }

    bool CanDecrementTotalAmount {
      get;
    }

    bool CanCollect {
      get;
    }

    bool Active {
      get;
    }

    int CompletedAmount {
      get;
    }

    bool Finished {
      get;
    }
  }
}
