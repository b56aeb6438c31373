/*
 * Forwards the animator's IK callback to HV on the assigned DHD.
 */
using UnityEngine;

namespace A {
  public sealed class FHD : MonoBehaviour {
    public DHD I;

    [JetBrains.Annotations.UsedImplicitly]
    private void OnAnimatorIK (int layerIndex) => I.HV ();
  }
}
