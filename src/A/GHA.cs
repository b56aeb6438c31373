using System;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Icon entry of the common icons asset.
    /// </summary>
    [Serializable]
    public class GHA
    {
        public IconType IconType;
        public Sprite Z;
    }
}
