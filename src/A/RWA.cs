using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Compares int keys by value, for the tables keyed by an index.
    /// </summary>
    public sealed class RWA : IEqualityComparer<int>
    {
        public bool Equals(int x, int y)
        {
            return x == y;
        }

        public int GetHashCode(int obj)
        {
            return obj;
        }
    }
}
