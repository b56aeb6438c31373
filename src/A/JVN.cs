/*
 * Turns an exception and its inner-exception chain into one text: type name, message and stack
 * trace for each, joined by "Caused by:" lines. A null exception yields null.
 */
using System;
using System.Text;
using JetBrains.Annotations;

namespace A
{
	[PublicAPI]
	internal static class JVN
	{
		public static string I(this Exception exception)
		{
			if (exception == null)
			{
				return null;
			}

			var sb = new StringBuilder(256);
			for (;;)
			{
				sb.Append(exception.GetType().Name).Append(": ").Append(exception.Message).AppendLine();
				sb.Append(exception.StackTrace);
				exception = exception.InnerException;
				if (exception == null)
				{
					break;
				}

				sb.AppendLine().Append("Caused by:").AppendLine();
			}

			return sb.ToString();
		}
	}
}
