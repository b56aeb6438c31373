using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
    /// <summary>
    /// Registration (ER, with the user id TR; UR is raised once registered) and the global (LR)
    /// and friendly (FN) tournament lists. The racing game's server is not in this tree, so a list
    /// request fails.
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

        public void FN(Action<List<PBR>> received, Action failed, bool forced)
        {
            failed();
        }
    }
}
