/// <summary>
/// Moods of a story character; Default comes first, so it is the unset value.
/// </summary>
public enum StoryCharacterMood
{
    Default,
    Happy,
    Smiling,
    Serious,
    Angry
}
