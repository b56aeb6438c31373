using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using FENVENIA.UI;
using UnityEngine;

public class FacebookConnectDialog : Dialog
{
  [UsedImplicitly][SerializeField] private AlertDialog _dialogFrame;
  [UsedImplicitly][SerializeField] private NGUILabel _gemReward;
  [UsedImplicitly][SerializeField] private RectTransform _animationAnchor;

  [UsedImplicitly][SerializeField] private BaseButton _connectButton;
  [UsedImplicitly][SerializeField] private BaseButton _collectButton;
  [UsedImplicitly][SerializeField] private NGUILabel _collectGemValue;

  [UsedImplicitly][SerializeField] private NGUILabel _reminderText;
  [UsedImplicitly][SerializeField] private UnityEngine.UI.Image _characterImage;

  [Inject] private GameProgressManager _gameProgressManager;
  [Inject] private ConfigurationManager _config;
  [Inject] private ActivityManager _activityManager;
  [Inject] private FacebookSocialLoginHelper _facebookSocialLoginHelper;
  [Inject] private SocialLoginHelper _socialLoginHelper;

  private int _rewardValue;

  public override string TrackingId
  {
    get { return "FacebookConnect"; }
  }

  public override AlertDialog Frame
  {
    get {
      return _dialogFrame;
    }
  }

  public override bool AllowsPopups
  {
    get { return true; }
  }

  /// <summary>
  /// Shows either the connect button or the collect button, never both, depending on whether the
  /// reward is being given.
  /// </summary>
  public void ConfigureContent(bool giveReward)
  {
    OnceOnly();

    _connectButton.gameObject.SetActive(!giveReward);
    _collectButton.gameObject.SetActive(giveReward);

    _collectButton.Click = new System.Action(() => AnimateRewardAndClose());
    _connectButton.Click = new System.Action(() =>
      {
        _connectButton.SetInteractable(false);
        // The button is disabled before sign-in starts so a second tap cannot start another
        // sign-in.
        _facebookSocialLoginHelper.SignIn();
        _activityManager.CloseDialog();
      });

    _rewardValue = _config.GameData.Facebook.ConnectGemReward;
    _gemReward.SetText("+ " + _rewardValue.ToString());
    _collectGemValue.SetText(_rewardValue.ToString("D"));
    _reminderText.SetMessage(LocalizedText.FromKey("dialog.facebook.reminder.android"));

    _reminderText.gameObject.SetActive(!_socialLoginHelper.IsConnected);

    // Gems are added to the visible progress at once, but are only committed when the player
    // collects them.
    if (giveReward)
      _gameProgressManager.VisibleProgress.AddGems(_config.GameData.Facebook.ConnectGemReward);

    _characterImage.sprite = _config.ClientData.Characters.Find("oriental_panda_scout").GetSprite();
  }

  private void AnimateRewardAndClose()
  {
    // Clearing the handler stops a second tap from committing and animating the reward twice.
    _collectButton.Click = null;

    // Commit happens before the animation, so the gems stay granted even if the animation never
    // finishes.
    _gameProgressManager.VisibleProgress.Commit();
    _activityManager.AnimateCurrencyReward(currency: GameLogic.ResourceType.Gems,
      value: _rewardValue,
      labelText: _collectGemValue,
      animationSourceAnchor: _animationAnchor,
      animationDelay: 0.5f,
      finishDelay: 1f,
      onFinalFinish: () => _activityManager.CloseDialog());

    MasterAudio.PlaySoundAndForget("collect_valuable");
  }
}
