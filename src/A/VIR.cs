/*
 * Enumerates Facebook and Google with explicit values 0 and 1.
 */
namespace A
{
    public enum VIR
    {
        Facebook    = 0,
        Google      = 1
    }
}
