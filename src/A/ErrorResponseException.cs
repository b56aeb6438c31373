/*
 * Carries a server error reply; error reporting prefixes it with "api.".
 */
using System;

namespace A
{
	public sealed class ErrorResponseException : Exception
	{
		public ErrorResponseException(string message) : base(message)
		{
		}
	}
}
