/*
 * Declares two methods, JA and EA, each taking a Stream and returning a Stream.
 */
using System.IO;

namespace A {
  public interface GZ {
    Stream JA(Stream p0);

    Stream EA(Stream p0);
  }
}
