/*
 * Stages of a server connection; Connecting, value 0, is the default.
 */
namespace A
{
	public enum TcpServerConnectionState
	{
		Connecting,
		TlsNegotiation,
		ProtocolNegotiation,
		Connected
	}
}
