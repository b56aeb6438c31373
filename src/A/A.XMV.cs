#region using
using JetBrains.Annotations;
using UnityEngine;
#endregion

namespace A
{
  public sealed class XMV : MonoBehaviour
  {

    public Transform I;

    [UsedImplicitly]
    public AnimationCurve BV;

    [UsedImplicitly]
    public Vector2 Z;

    public bool AV;
    public float VV = 70f;
    public float NV = 1f;
    public float FV = 10f;
    private Vector3 transitionStart;
    private float transitionTime;
    private float transitionDuration;
    private float baseDistance;
    private bool closeUp;
    /// <summary>
    /// Runs from 0 to NV seconds; at or past NV the zoom has settled.
    /// </summary>
    private float zoomTime;

    /* Methods */

    public void OV(float duration)
    {
      transitionTime = 0f;
      transitionDuration = duration;
      transitionStart = transform.position;
    }

    [UsedImplicitly]
    private void Awake()
    {
      baseDistance = ComputeBaseDistance();
    }

    public void SV()
    {
      closeUp = true;
      zoomTime = NV;
      Update();
    }

    [UsedImplicitly]
    private void Update()
    {
      if (I == null)
      {
        return;
      }

      float distance = CurrentDistance();
      float zoom = distance / baseDistance;

      // Offset Z scales with zoom, so it applies in full at the base distance and shrinks as the
      // camera closes in.
      Vector3 target = new Vector3(I.position.x, I.position.y, -distance) + (Vector3)Z * zoom;

      if (AV)
      {
        // At zoom 1 the height sits at Z.y; closer zoom pulls it toward the followed y.
        target.y = Mathf.Lerp(I.position.y, Z.y, zoom);
      }

      if (transitionTime < transitionDuration)
      {
        float delta = (float)TimeProvider.Instance.DeltaTime;
        // Steps are capped at 0.1 s so one long frame cannot skip the blend. Before OV is first
        // called the duration is 0, so the camera snaps to the target.
        transitionTime += Mathf.Min(delta, 0.1f);
        float t = BV.Evaluate(transitionTime / transitionDuration);
        transform.position = Vector3.Lerp(transitionStart, target, t);
      }
      else
      {
        transform.position = target;
      }
    }

    private float ComputeBaseDistance()
    {
      Camera levelCamera = GetComponent<Camera>();
      Vector3 direction = levelCamera.ViewportPointToRay(new Vector3(1f, 0.5f, 0f)).direction;
      // Distance at which VV world units fill the view width: the half-width times z/x of the ray
      // through the right edge of the viewport.
      float distance = VV * 0.5f * direction.z / direction.x;
      return distance * HMV.OV;
    }

    private float CurrentDistance()
    {
      if (zoomTime < NV)
      {
        float progress = zoomTime / NV;
        zoomTime += (float)TimeProvider.Instance.DeltaTime;
        // Example: with base 50, FV 10 and NV 1, zooming out halfway gives Lerp(50, 10, 0.5) = 30.
        return Mathf.Lerp(baseDistance, FV, closeUp ? progress : 1f - progress);
      }
      return closeUp ? FV : baseDistance;
    }

    public void XV()
    {
      closeUp = false;
      zoomTime = 0f;
      Update();
    }

    public void MV()
    {
      if (closeUp) { return; }
      closeUp = true;
      zoomTime = 0f;
    }
  }
}
