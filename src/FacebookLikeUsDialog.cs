using System.Collections;
using JetBrains.Annotations;
using FENVENIA.UI;
using UnityEngine;

public class FacebookLikeUsDialog : Dialog
{
  [UsedImplicitlyAttribute][SerializeField] private AlertDialog _frame;

  [UsedImplicitly][SerializeField] private BaseButton _goButton;
  [UsedImplicitly][SerializeField] private BaseButton _closeButton;

  [UsedImplicitlyAttribute][SerializeField] private RectTransform _artParent;

  [Inject] private ActivityManager _activityManager;
  [Inject] private ConfigurationManager _configurationManager;

  public override string TrackingId
  {
    get { return "FacebookLikeUs"; }
  }

  public override AlertDialog Frame
  {
    get {
      return _frame;
    }
  }

  /// <summary>
  /// Loads the artwork asynchronously and places it centred and unscaled inside the art parent
  /// before calling onFinalize.
  /// </summary>
  public IEnumerator PrepareAssets(System.Action onFinalize)
  {
    var request = Resources.LoadAsync<RectTransform>("Prefabs/AngelicGoddess");

    yield return request;

    var rectTransform = Object.Instantiate(request.asset as RectTransform, _artParent, false);
    rectTransform.localScale = Vector3.one;
    rectTransform.anchoredPosition = Vector2.zero;

    Sequencer.SafeInvoke(onFinalize);
  }

  [UsedImplicitly]
  public void OnEnable()
  {
    _goButton.Click = () =>
      {
        // The page is opened only after the dialog has finished closing, through the close
        // callback.
        _activityManager.CloseDialog(() =>
        {
          Application.OpenURL(_configurationManager.FacebookPage.Url);
        });
      };

    _closeButton.Click = () =>
      {
        _activityManager.CloseDialog();
      };
  }
}
