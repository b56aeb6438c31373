/*
 * Background behind content: none, or a dark one.
 */
namespace A
{
    public enum BackgroundType
    {
        None,
        Dark,
    }
}
