/*
 * Interface of read-only context values plus a method that turns a label and seed into bytes.
 */
namespace A
{
    public interface YBV
    {
        IT PV { get; }

        TPV EV { get; }

        RJ RV { get; }

        bool HV { get; }

        PJ QV { get; }

        PJ SV { get; }

        HVV DV { get; }

        /// <summary>
        /// MV is the only settable member, and it holds an untyped object.
        /// </summary>
        object MV { get; set; }

        /// <summary>
        /// The length argument gives the size of the byte array that KV is asked for.
        /// </summary>
        byte[] KV(string label, byte[] seed, int length);
    }
}
