/*
 * Contract with two methods that each take a Stream and return a Stream, so an implementation may
 * hand back the input or a different stream.
 */
using System.IO;
namespace A {
    public interface JNR {
        Stream WR(Stream stream);
        Stream JR(Stream stream);
    }
}
