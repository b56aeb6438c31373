/*
 * Background style choices: empty, a message, or guidelines.
 */
namespace A
{
    public enum BackgroundStyle
    {
        Empty,
        Message,
        Guidelines,
    }
}
