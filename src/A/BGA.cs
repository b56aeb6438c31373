/*
 * Press and release set a target scale and a tint. Update then moves the scale toward the target
 * at a fixed step, so the change animates over several frames. Both handlers return early while
 * the button is not interactable.
 */
namespace A
{
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.EventSystems;
  using UnityEngine.UI;

  /// <summary>
  /// Button that scales down while pressed and back up when released, and can tint its image while pressed.
  /// </summary>
  public sealed class BGA : XHA, IPointerUpHandler, IPointerDownHandler
  {
    [UsedImplicitly]
    [SerializeField]
    private Button SF;

    [UsedImplicitly]
    [SerializeField]
    private bool HY;

    [UsedImplicitly]
    [SerializeField]
    private bool GY;

    private bool isTmaEnabled = true;

    [SerializeField]
    [UsedImplicitly]
    private float YY = 1f;

    private Vector3 targetScale = Vector3.one;

    protected override Button Button
    {
      get { return SF; }
    }

    public bool CRF
    {
      set { isTmaEnabled = value; }
    }

    /// <summary>
    /// Returns the base value until CRF turns it off, then an empty string.
    /// </summary>
    protected override string TMA
    {
      get { return isTmaEnabled ? base.TMA : string.Empty; }
    }

    public bool RRF
    {
      get { return GY; }
      set { GY = value; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
      if (!SF.interactable)
      {
        return;
      }

      if (HY)
      {
        targetScale = Vector3.one * YY;
      }

      if (GY)
      {
        ApplyPressedTint(true);
      }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
      if (!SF.interactable)
      {
        return;
      }

      if (HY)
      {
        targetScale = Vector3.one;
      }

      if (GY)
      {
        ApplyPressedTint(false);
      }
    }

    private void ApplyPressedTint(bool pressed)
    {
      var color = SF.image.color;
      // A press sets red to 0.4 and blue to 0.8. Release sets both to 0.5 instead of restoring the
      // earlier color; green and alpha are untouched.
      color.b = pressed ? 0.8f : 0.5f;
      color.r = pressed ? 0.4f : 0.5f;
      SF.image.color = color;
    }

    [UsedImplicitly]
    private void Update()
    {
      if (HY && SF.transform.localScale != targetScale)
      {
        // The step is 0.08 per frame and ignores time. Example: from scale 1 to YY = 0.9 the
        // distance is about 0.173, so it takes three frames.
        SF.transform.localScale = Vector3.MoveTowards(SF.transform.localScale, targetScale, 0.08f);
      }
    }
  }
}
