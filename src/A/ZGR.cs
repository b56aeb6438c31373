/*
 * Contract whose calls write either a byte buffer slice or a string to a Stream, each returning an
 * int.
 */
using System.IO;
namespace A {
    public interface ZGR {
        int RR(byte[] buffer, int offset, int count, Stream output);
        int AR(byte[] buffer, int offset, int count, Stream output);
        int VR(string text, Stream output);
    }
}
