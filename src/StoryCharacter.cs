/// <summary>
/// Characters for a story scene; Nobody is the only member.
/// </summary>
public enum StoryCharacter
{
    Nobody
}
