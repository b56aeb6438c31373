/*
 * A trigger that, on each physics step a collider on layer DHD.NV stays inside, pushes the parent
 * DHD along this object's right axis with force ND * 3. It then calls TV with BD when VD is set,
 * else 1.55.
 */
using JetBrains.Annotations;

using UnityEngine;

namespace A {
  [ExecuteInEditMode]
  public sealed class KJD : MonoBehaviour {
    /// <summary>
    /// Static, so the 1.0 gap in TDN.WD.YD between sounds holds across every instance together.
    /// </summary>
    private static double lastSoundTime;

    private QZD soundPlayer;

    public float ND   = 30f;
    public float BD   = 1.55f;
    public bool VD;

    [UsedImplicitly]
    private void Start() {
      soundPlayer   = QFN.FD <QZD>();
    }

    [UsedImplicitly]
    private void OnTriggerStay2D (Collider2D other) {
      if (other.gameObject.layer != DHD.NV)
        return;

      var now   = TDN.WD.YD;
      if (now - lastSoundTime > 1.0) {
        soundPlayer.RD (SoundType.SD);
        lastSoundTime   = now;
      }

      var player   = other.gameObject.GetComponentInParent<DHD>();
      player.CachedRigidBody.AddForce (transform.right * ND * 3);
      if (VD)
        player.TV (BD);
      else
        player.TV (1.55f);
    }
  }
}
