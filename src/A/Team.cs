using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// The team's characters, keyed by id.
    /// </summary>
    public sealed class Team
    {
        public readonly Dictionary<string, Character> Characters = new Dictionary<string, Character>();
    }
}
