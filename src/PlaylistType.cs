/// <summary>
/// Music playlist choices: none, the same as the previous one, or quest music.
/// </summary>
public enum PlaylistType
{
    None,
    SameAsPrevious,
    Quest
}
