/*
 * Enumerates START, PLAY and RESULT as 0 to 2, with NONE at -1 so that "no phase" stays distinct
 * from START.
 */
namespace A
{
    [Renamable()]
    public enum RZR
    {
        NONE    = -1,
        START   = 0,
        PLAY    = 1,
        RESULT  = 2,
    }
}
