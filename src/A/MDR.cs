/*
 * Enumerates round stages Idle through Finished as 0 to 6, with Unset at -1 so that "no stage"
 * stays distinct from Idle.
 */
namespace A
{
    public enum MDR
    {
        Unset     = -1,
        Idle      = 0,
        Waiting   = 1,
        Dealing   = 2,
        Betting   = 3,
        Showdown  = 4,
        Result    = 5,
        Finished  = 6,
    }
}
