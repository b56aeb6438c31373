using System;

namespace Pellevex.Core
{
    /// <summary>
    /// How long a boost runs, in seconds.
    /// </summary>
    [Serializable]
    public sealed class BoostOptions
    {
        public int Duration;
    }
}
