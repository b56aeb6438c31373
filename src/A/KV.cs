/*
 * Extends SY with byte-level members. JC takes a byte, HC maps a byte to an array, and IC and CC
 * return further KV instances.
 */
namespace A {
  public interface KV: SY {
    void FC(YZ p0);

    KV IC();

    void JC(byte p0);

    void EC();

    KV CC();

    SY RC();

    byte[] HC(byte p0);
  }
}
