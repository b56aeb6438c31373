namespace Support
{
    /// <summary>
    /// Kinds of server notification. The racing builds name the members differently; an unset value
    /// reads as I.
    /// </summary>
    public enum SGNotificationType
    {
        I,
        Z,
        NR,
        RR
    }
}
