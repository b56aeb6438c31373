using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Registration (ER, with the user id TR; UR is raised once registered) and the global
    /// tournaments list. The racing game's server is not in this tree, so a list request fails.
    /// </summary>
    public sealed class RSR : MonoBehaviour
    {
        public bool ER;
        public string TR;

        public event Action UR;

        public void LR(Action<List<PBR>> received, Action failed)
        {
            failed();
        }
    }
}
