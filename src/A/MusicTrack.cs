namespace A
{
    /// <summary>
    /// None is 0, so a track field that was never set reads as no music.
    /// </summary>
    public enum MusicTrack
    {
        None,
        Gameplay,
        Home,
        Unchanged,
    }
}
