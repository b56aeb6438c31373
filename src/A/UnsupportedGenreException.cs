/*
 * An exception that carries only a message and adds nothing to Exception.
 */
using System;

namespace A {
    public sealed class UnsupportedGenreException : Exception {
        public UnsupportedGenreException(string message) : base(message) {
        }
    }
}
