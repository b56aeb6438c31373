/*
 * Chat room languages; the room list skips Undefined, which is value 0.
 */
namespace A
{
    public enum LanguageType
    {
        Undefined,
        English,
        German,
        Spanish,
        French,
        Italian,
        Dutch,
        Portuguese,
        Russian,
        Polish,
        Indonesian,
    }
}
