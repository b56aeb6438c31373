/*
 * Holds QV's race result; WD is the total coins credited.
 */
namespace A
{
    public sealed class ESD
    {
        public int I, Z, FD;
        public bool DD;
        public int ND, VD;
        public bool BD, ED;

        public int WD { get { return Z + FD; } }
    }
}
