/*
 * Signals malformed incoming data, such as an oversized frame or handshake reply.
 */
using System;

namespace A
{
	public sealed class FrameFormatInvalidException : Exception
	{
		public FrameFormatInvalidException(string message) : base(message)
		{
		}

		public FrameFormatInvalidException(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
