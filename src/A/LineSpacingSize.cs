/*
 * Line spacing choices; Default is 0, the value of an unset field.
 */
namespace A
{
    public enum LineSpacingSize
    {
        Default,
        None,
        NoneMinus,
        Tiny,
        Small,
    }
}
