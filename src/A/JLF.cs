using System;

namespace A {
  /// <summary>
  /// JA is 31, combining all five single-bit flags 1 through 16.
  /// </summary>
  [Flags]
  internal enum JLF {
    I = 0,
    Z = 1,
    KA = 2,
    AA = 4,
    FA = 8,
    IA = 16,
    JA = 31
  }
}
