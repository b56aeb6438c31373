/*
 * Shadow sizes to choose from; None, value 0, is the default.
 */
namespace A
{
    public enum ShadowType
    {
        None,
        Tiny,
        Small,
        Big,
        Casual,
        CasualSmall,
        CasualBig,
    }
}
