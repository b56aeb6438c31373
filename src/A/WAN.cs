/*
 * Delegate taking an event source together with its old and new NHV state values.
 */
namespace A
{
    public delegate void WAN(FHV eventSource, NHV oldState, NHV newState);
}
