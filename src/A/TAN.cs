/*
 * Delegate that takes an FHV event source and an IHV message and returns nothing.
 */
namespace A
{
    public delegate void TAN(FHV eventSource, IHV message);
}
