/*
 * Delegate taking a socket, a packet and any number of extra object arguments.
 */
namespace A
{
    public delegate void SIN(KQV socket, MQV packet, params object[] args);
}
