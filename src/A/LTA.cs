namespace A {
  [Renamable]
  public enum LTA {
    I = 0,
    Z = 1,
    KA = 2
  }
}
