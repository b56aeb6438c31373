/*
 * Exception type that only passes its message to the base Exception.
 */
using System;

namespace P31.Meter.Exceptions
{
    public sealed class MER : Exception
    {
        public MER(string message) : base(message) { }
    }
}
