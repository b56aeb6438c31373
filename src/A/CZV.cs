/*
 * Internal value type holding four unsigned 32-bit fields.
 */
namespace A
{
    internal struct CZV
    {
        public uint I;
        public uint Z;
        public uint BV;
        public uint VV;
    }
}
