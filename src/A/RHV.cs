namespace A
{
    /// <summary>
    /// Values run 0 to 2 with no gaps, so they can be used as array indexes.
    /// </summary>
    public enum RHV
    {
        I = 0,
        Z = 1,
        BV = 2,
    }
}
