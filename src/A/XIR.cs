/*
 * Contract exposing a YIR opcode through VR and a byte array through WR.
 */
namespace A {
    public interface XIR {
        YIR VR { get; }
        byte[] WR();
    }
}
