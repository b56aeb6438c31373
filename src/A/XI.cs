namespace A {
  /// <summary>
  /// Marker of an interface family; UI extends it.
  /// </summary>
  public interface XI {
  }
}
