using UnityEngine;

namespace A {
    /// <summary>
    /// Sits on the parent of a lane that BPA moves with controlsParent set; the lane turns it off
    /// while it waits hidden and on again when it moves.
    /// </summary>
    public sealed class LNA : MonoBehaviour {
    }
}
