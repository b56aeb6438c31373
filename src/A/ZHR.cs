/*
 * Enumerates Hidden as 0 and Shown as 1.
 */
namespace A
{
    [Renamable()]
    public enum ZHR
    {
        Hidden	    = 0,
        Shown	    = 1,
    }
}
