using System;

namespace A
{
	/// <summary>
	/// Thrown for an oversized frame or handshake reply; reported as "network.protocol".
	/// </summary>
	public sealed class JUF : Exception
	{
		public JUF(string message) : base(message)
		{
		}

		public JUF(string message, Exception innerException) : base(message, innerException)
		{
		}
	}
}
