using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Art of an enemy: the model prefab (Z) shown for the enemy with the id.
    /// </summary>
    [Serializable]
    public sealed class ZWA
    {
        public string Id;
        public RectTransform Z;
    }
}
