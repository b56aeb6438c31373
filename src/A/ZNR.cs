/*
 * Extends GNR with NR, which maps one byte array to another.
 */
namespace A {
    public interface ZNR : GNR {
        byte[] NR(byte[] data);
    }
}
