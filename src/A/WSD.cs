/*
 * Pairs HV's checks: arena fee affordability and the energy result.
 */
namespace A
{
    public sealed class WSD
    {
        public bool I, Z;

        public WSD(bool a, bool b)
        {
            I = a;
            Z = b;
        }
    }
}
