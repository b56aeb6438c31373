namespace A {
  /// <summary>
  /// This has the same shape as KFI, with ZRI in place of NAI.
  /// </summary>
  public interface TRI {
    bool KA(string p0);

    ZRI AA(string p0);

    ZRI FA(string p0);

    bool IA(string p0);
  }
}
