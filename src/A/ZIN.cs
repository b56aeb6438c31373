/*
 * Delegate taking an EOV web socket and a reason given as a string.
 */
namespace A
{
    public delegate void ZIN(EOV webSocket, string reason);
}
