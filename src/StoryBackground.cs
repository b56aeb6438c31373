/// <summary>
/// Backgrounds for a story scene; Waterfalls is the only member.
/// </summary>
public enum StoryBackground
{
    Waterfalls
}
