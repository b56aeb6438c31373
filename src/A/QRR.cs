/*
 * Contract set up with an ONR context through Z; NR returns a byte array for data and a YQ key, RR
 * checks a given signature against data and a key, AR and VR return IE objects for a key, each
 * optionally with an explicit BL algorithm, and WR tests a key.
 */
namespace A {
    public interface QRR {
        void Z(ONR context);
        byte[] NR(YQ key, byte[] data);
        byte[] NR(BL algorithm, YQ key, byte[] data);
        bool RR(byte[] signature, YQ key, byte[] data);
        bool RR(BL algorithm, byte[] signature, YQ key, byte[] data);
        IE AR(YQ key);
        IE AR(BL algorithm, YQ key);
        IE VR(YQ key);
        IE VR(BL algorithm, YQ key);
        bool WR(YQ key);
    }
}
