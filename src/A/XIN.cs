/*
 * Delegate taking an EOV web socket and a raw byte array as data.
 */
namespace A
{
    public delegate void XIN(EOV webSocket, byte[] data);
}
