/*
 * Enum naming seven error kinds, from unknown transport through custom.
 */
namespace A
{
	public enum QQV
	{
		UnknownTransport,
		UnknownSid,
		BadHandshakeMethod,
		BadRequest,
		Internal,
		User,
		Custom
	}
}
