/*
 * Context contract exposing several read-only values and one settable object, BR, plus YR, which
 * returns a byte array of the requested length derived from a string label and a seed.
 */
namespace A {
    public interface ONR {
        JH OR { get; }
        FOR GR { get; }
        ML UR { get; }
        bool MR { get; }
        GL DR { get; }
        GL QR { get; }
        DRR TR { get; }
        object BR { get; set; }

        byte[] YR(string label, byte[] seed, int length);
    }
}
