namespace A
{
    /// <summary>
    /// Delegate with the same parameter types as TAN: an FHV event source and an IHV message.
    /// </summary>
    public delegate void ZAN(FHV eventSource, IHV message);
}
