/*
 * Exception carrying a reason code message, which error reporting returns unchanged.
 */
using System;

namespace A
{
	public sealed class ConnectRedirectException : Exception
	{
		public ConnectRedirectException(string message) : base(message)
		{
		}
	}
}
