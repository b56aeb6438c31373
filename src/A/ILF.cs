using System;

namespace A {
  /// <summary>
  /// EA is 63, the sum of every single-bit flag 1 through 32.
  /// </summary>
  [Flags]
  internal enum ILF {
    I = 0,
    Z = 1,
    KA = 2,
    AA = 4,
    FA = 8,
    IA = 16,
    JA = 32,
    EA = 63
  }
}
