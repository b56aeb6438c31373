namespace A
{
    /// <summary>
    /// The attribute marks the enum; minus one sits outside the zero-based range.
    /// </summary>
    [Renamable]
    public enum SZV
    {
        I = -1,
        Z = 0,
        BV = 1,
        VV = 2,
    }
}
