/*
 * Serializable holder for two colours, Z and I.
 */
#region Imports

using System;
using UnityEngine;

#endregion

namespace Game
{
    [Serializable]
    [Renamable]
    public sealed class UBO
    {
        public Color Z;
        public Color I;
    }
}
