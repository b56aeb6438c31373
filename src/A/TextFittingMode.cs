/*
 * Ways to fit text to its box; WordWrap is the default.
 */
namespace A
{
    public enum TextFittingMode
    {
        WordWrap,
        SingleLineBestFit,
        MultilineBestFit,
        ResizeToFit,
    }
}
