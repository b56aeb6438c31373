/*
 * Enumeration marked Renamable with three members numbered from zero.
 */
namespace A
{
    [Renamable]
    public enum YLV
    {
        I = 0,
        Z = 1,
        BV = 2,
    }
}
