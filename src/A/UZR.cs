/*
 * Internal value type holding four unsigned 32-bit words, 128 bits in total.
 */
namespace A {
    internal struct UZR {
        public uint U0;
        public uint U1;
        public uint U2;
        public uint U3;
    }
}
