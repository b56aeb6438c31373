namespace A {
  /// <summary>
  /// Inside this interface the type parameter A hides the namespace A.
  /// </summary>
  public interface KDF<A> {
    void I(A p0);
  }
}
