/*
 * A dialog whose art is a prefab loaded asynchronously from Resources and placed under _artParent.
 * Its go and close buttons both call YWF; the go button also passes a callback that opens the URL
 * from configuration.
 */
using System.Collections;
using JetBrains.Annotations;
using A;
using UnityEngine;

public class FacebookLikeUsDialog : ORA
{
  [UsedImplicitlyAttribute][SerializeField] private LHA _frame;

  [UsedImplicitly][SerializeField] private ZHA _goButton;
  [UsedImplicitly][SerializeField] private ZHA _closeButton;

  [UsedImplicitlyAttribute][SerializeField] private RectTransform _artParent;

  [SXF] private UXA _activityManager;
  [SXF] private OWA _configurationManager;

  public override string TrackingId
  {
    get { return "FacebookLikeUs"; }
  }

  public override LHA Frame
  {
    get {
      return _frame;
    }
  }

  /// <summary>
  /// Must be run as a coroutine; yielding the request resumes only after the load has finished.
  /// </summary>
  public IEnumerator PrepareAssets(System.Action onFinalize)
  {
    var request = Resources.LoadAsync<RectTransform>("Prefabs/AngelicGoddess");

    yield return request;

    // Parented with worldPositionStays false, then given unit scale and placed at the parent's
    // anchor point.
    var rectTransform = Object.Instantiate(request.asset as RectTransform, _artParent, false);
    rectTransform.localScale = Vector3.one;
    rectTransform.anchoredPosition = Vector2.zero;

    // onFinalize goes to GVN.I only after the art has been instantiated.
    GVN.I(onFinalize);
  }

  [UsedImplicitly]
  public void OnEnable()
  {
    _goButton.LF = () =>
      {
        _activityManager.YWF(() =>
        {
          Application.OpenURL(_configurationManager.JF.I);
        });
      };

    _closeButton.LF = () =>
      {
        _activityManager.YWF();
      };
  }
}
