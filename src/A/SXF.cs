/*
 * Attribute for fields only; InitializationOptional defaults to false.
 */
using System;

namespace A {
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SXF : Attribute {
        public bool InitializationOptional;
    }
}
