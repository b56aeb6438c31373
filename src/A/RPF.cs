using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// A mystic vision has been completed; its rewards were given.
    /// </summary>
    public sealed class RPF
    {
        /// <summary>The rewards.</summary>
        public readonly List<XCI> AA;

        public RPF(List<XCI> rewards)
        {
            AA = rewards;
        }
    }
}
