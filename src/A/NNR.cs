/*
 * Contract with ER, which maps one length to another, and two calls that take a 64-bit sequence
 * number, a type byte and a buffer slice and each return a new byte array.
 */
using System;
namespace A {
    public interface NNR {
        int ER(int length);
        byte[] TR(Int64 sequence, Byte type, Byte[] buffer, int offset, int count);
        byte[] PR(Int64 sequence, Byte type, Byte[] buffer, int offset, int count);
    }
}
