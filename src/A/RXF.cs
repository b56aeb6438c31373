using System;
using System.Collections.Generic;

namespace A
{
    /// <summary>
    /// Dictionary that client configuration assets declare their keyed tables with.
    /// </summary>
    [Serializable]
    public class RXF<TKey, TValue> : Dictionary<TKey, TValue>
    {
        public RXF()
        {
        }

        public RXF(IEqualityComparer<TKey> comparer) : base(comparer)
        {
        }
    }
}
