namespace A {
  /// <summary>
  /// A list item that names its own cell.
  /// </summary>
  public interface ADF {
    string I();
  }
}
