#nullable enable
using System;
using JetBrains.Annotations;

namespace Backtrace.Unity.Runtime.Native
{
    /// <summary>
    /// The attribute is used to avoid check why some field in C# application is empty.
    /// The attribute is used to ignore restrictions from ReSharper.
    /// Backtrace attribute is used to indicate that given field is filled in Native Code.
    /// </summary>
    [MeansImplicitUse]
    public sealed class BacktraceInitializedByNativeCodeAttribute : Attribute
    {
        /// <summary>
        /// When true, the field may stay at its default because native code is not required to fill
        /// it.
        /// </summary>
        public bool InitializationOptional { get; set; }
    }
}
