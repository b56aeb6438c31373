/*
 * Turns I, and Z when assigned, about the z axis by KA degrees per second of unscaled time, so the
 * spin continues even when Time.timeScale is zero.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;

  public sealed class ZGA : MonoBehaviour
  {
    [UsedImplicitly]
    [SerializeField]
    private GameObject I;

    [UsedImplicitly]
    [SerializeField]
    private GameObject Z;

    [SerializeField]
    [UsedImplicitly]
    private float KA = -180;

    [UsedImplicitly]
    private void Update()
    {
      if (!gameObject.activeInHierarchy)
      {
        return;
      }

      I.transform.Rotate(0, 0, KA * Time.unscaledDeltaTime);

      if (Z != null)
      {
        Z.transform.Rotate(0, 0, KA * Time.unscaledDeltaTime);
      }
    }
  }
}
