/*
 * Enumerates None, Unknown, Loading, Creating, Hibernating and Destroying; they have no explicit
 * values, so they number 0 to 5 in declaration order.
 */
namespace A
{
    [Renamable()]
    public enum IER
    {
        None    ,
        Unknown ,
        Loading,
        Creating,
        Hibernating,
        Destroying
    }
}
