/*
 * Building registry contract over HZF. It offers lookups by string, lists of string ids, integer
 * and boolean queries per ResourceType, the UHI returned by DA, and string commands returning
 * OperationResult.
 */
using System.Collections.Generic;
using GameLogic;
using JetBrains.Annotations;

namespace A {
  public interface RZF {
    int EA {
      get;
    }

    HZF CA {
      get;
    }

    bool RA {
      get;
    }

    bool HA(string p0);

    List<string> YA();

    List<string> SA();

    /// <summary>
    /// Marked CanBeNull, so callers of WA and TA must check the result for null before use.
    /// </summary>
    [CanBeNull]
    HZF WA(string p0, bool p1);

    [CanBeNull]
    HZF TA(string p0);

    bool UA();

    /// <summary>
    /// Marked NotNull, unlike WA and TA, so callers may use OA's result without a null check.
    /// </summary>
    [NotNull]
    HZF OA(string p0);

    int XA(ResourceType p0);

    bool LA(ResourceType p0);

    List<HZF> QA(string p0, bool p1);

    UHI DA();

    OperationResult JA(string p0, string p1);

    OperationResult BA(string p0, string p1);

    OperationResult MA(string p0);

    int NA(string p0);

    int IA {
      get;
    }

    int GA {
      get;
    }

    OperationResult PA(string p0, string p1);

    bool ZA(string p0);

    string VA(string p0);

    bool FA {
      get;
    }
  }
}
