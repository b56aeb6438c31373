/*
 * Interface extending VVV with a settable HostNames list, getters for PJ values and a flag, and
 * methods that read or take int, byte, PJ, dictionary and list values.
 */
namespace A
{
    public interface VBV : VVV
    {
        /// <summary>
        /// The setter can replace the whole list, and because it is a List, callers can also add or
        /// remove names in place.
        /// </summary>
        System.Collections.Generic.List<string> HostNames { get; set; }

        void WV(NBV value);

        HVV UV();

        PJ JV { get; }

        PJ BN { get; }

        bool VN { get; }

        /// <summary>
        /// IN returns an int array and YN a byte array, while PN, EN and RN take byte-array, int
        /// and byte inputs.
        /// </summary>
        int[] IN();

        byte[] YN();

        System.Collections.IDictionary NN();

        void AN(PJ value);

        void PN(byte[] data);

        void EN(int value);

        void RN(byte value);

        void HN(System.Collections.IDictionary values);

        void QN(System.Collections.IList values);

        WBV ON();

        WJ SN();

        System.Collections.IList LN();

        void MN(AJ value);
    }
}
