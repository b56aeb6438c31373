using UnityEngine;

namespace A {
  public sealed class LJD : MonoBehaviour {
    public Transform       I;
    public GameObject      Z;

    public GameObject      FD;
    public MeshFilter      DD;

    public CJD             ND;
    public CJD             VD;
    public CJD             BD;
    public CJD             ED;
    
    public void WD () {
      ND.HD ();
      VD.HD ();
    }

    public void YD () {
      I.gameObject.SetActive (false);

      if (Z != null) {
        Z.SetActive (true);
        BD.HD ();
      }
    }

    public void AD (Color a, Color b) {
      if (FD != null) {
        FD.SetActive (true);
        ED.HD ();
        TD (a, b);
      }
    }

    /// <summary>
    /// Instantiate copies the shared mesh, so the shared asset keeps its colours. The four colours
    /// require a four-vertex mesh. Each call raises DD another 0.5.
    /// </summary>
    private void TD (Color a, Color b) {
      var c    = Instantiate (DD.sharedMesh);
      c.colors = new[] { a, b, b, a };
      c.RecalculateBounds ();
      DD.mesh  = c;
      DD.transform.localPosition += Vector3.up * 0.5f;
    }
  }
}
