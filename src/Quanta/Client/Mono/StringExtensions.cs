/*
 * Turns an exception and its chain of inner exceptions into one string, outermost first. Each
 * entry has the type name, message and stack trace, and the entries are joined by "Caused by:"
 * lines.
 */
using System;
using System.Text;
using JetBrains.Annotations;

namespace Quanta.Client.Mono
{
    internal static class StringExtensions
    {
        [CanBeNull]
        public static string AllMessages(this Exception exception)
        {
            // A null exception gives null, not an empty string.
            if (exception == null)
            {
                return null;
            }
            var stringBuilder = new StringBuilder(256);
            while (true)
            {
                stringBuilder.Append(exception.GetType().Name).Append(": ").Append(exception.Message).AppendLine();
                stringBuilder.Append(exception.StackTrace);
                if (exception.InnerException == null)
                {
                    break;
                }
                exception = exception.InnerException;
                stringBuilder.AppendLine().Append("Caused by:").AppendLine();
            }
            return stringBuilder.ToString();
        }
    }
}
