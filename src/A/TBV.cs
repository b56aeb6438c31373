/*
 * Interface extending EL with a setup method taking a YBV, methods fed single bytes, and methods
 * returning a TBV or an EL.
 */
namespace A
{
    public interface TBV : EL
    {
        void IY(YBV context);

        TBV YY();

        void PY(byte value);

        void EY();

        TBV RY();

        EL HY();

        byte[] QY(byte value);
    }
}
