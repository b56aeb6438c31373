using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// A race tier: its arenas IN, name AN, entry cost NF, icon FF and background YN.
    /// </summary>
    public sealed class Tier
    {
        public List<IMV> IN = new List<IMV>();
        public string AN;
        public int NF;
        public Sprite FF;
        public Sprite YN;
    }
}
