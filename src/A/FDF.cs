namespace A {
    /// <summary>
    /// Made once before the font library starts.
    /// </summary>
    internal sealed class FDF {
    }
}
