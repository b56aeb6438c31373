/*
 * Exception type carrying a message and, optionally, the exception that caused it.
 */
using System;

namespace A
{
    public class CNF : Exception
    {
        public CNF(string message)
            : base(message)
        {
        }

        public CNF(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
