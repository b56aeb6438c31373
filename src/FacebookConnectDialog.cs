/*
 * A dialog that shows either a connect button or a collect button, depending on whether a reward
 * is being given. It fills its reward labels from the configured ConnectGemReward.
 * ConfigureContent prepares everything. The collect action leads to AnimateRewardAndClose, which
 * clears that action before calling YHF with the reward. The reminder text is shown only while the
 * Google Plus login helper reports not logged in.
 */
using DarkTonic.MasterAudio;
using JetBrains.Annotations;
using A;
using UnityEngine;

public class FacebookConnectDialog : ORA
{
  [UsedImplicitly][SerializeField] private LHA _dialogFrame;
  [UsedImplicitly][SerializeField] private AYA _gemReward;
  [UsedImplicitly][SerializeField] private RectTransform _animationAnchor;

  [UsedImplicitly][SerializeField] private ZHA _connectButton;
  [UsedImplicitly][SerializeField] private ZHA _collectButton;
  [UsedImplicitly][SerializeField] private AYA _collectGemValue;

  [UsedImplicitly][SerializeField] private AYA _reminderText;
  [UsedImplicitly][SerializeField] private UnityEngine.UI.Image _characterImage;

  [SXF] private ALA _gameProgressManager;
  [SXF] private OWA _config;
  [SXF] private UXA _activityManager;
  [SXF] private FacebookSocialLoginHelper _facebookSocialLoginHelper;
  [SXF] private GooglePlusSocialLoginHelper _socialLoginHelper;

  private int _rewardValue;

  public override string TrackingId
  {
    get { return "FacebookConnect"; }
  }

  public override LHA Frame
  {
    get {
      return _dialogFrame;
    }
  }

  public override bool HMA
  {
    get { return true; }
  }

  public void ConfigureContent(bool giveReward)
  {
    KHJ();

    _connectButton.gameObject.SetActive(!giveReward);
    _collectButton.gameObject.SetActive(giveReward);

    // Both actions are set on every call, even for the button that stays hidden.
    _collectButton.LF = new System.Action(() => AnimateRewardAndClose());
    _connectButton.LF = new System.Action(() =>
      {
        // The connect action calls UMA(false) on its own button, then SignIn on the Facebook
        // helper, then YWF.
        _connectButton.UMA(false);
        _facebookSocialLoginHelper.SignIn();
        _activityManager.YWF();
      });

    _rewardValue = _config.PA.Facebook.ConnectGemReward;
    // With a reward of 50 this sets "+ 50"; the line below sets "50", since format "D" prints the
    // plain digits.
    _gemReward.KI("+ " + _rewardValue.ToString());
    _collectGemValue.KI(_rewardValue.ToString("D"));
    _reminderText.VF(EQF.RA("dialog.facebook.reminder.android"));

    _reminderText.gameObject.SetActive(!_socialLoginHelper.IsLoggedIn);

    // Runs only when giving a reward and passes the negated amount, e.g. JA(-50) for a reward of
    // 50.
    if (giveReward)
      _gameProgressManager.VisibleProgress.JA(-_config.PA.Facebook.ConnectGemReward);

    _characterImage.sprite = _config.VA.AA.JA("oriental_panda_scout").CA();
  }

  private void AnimateRewardAndClose()
  {
    // Clearing the action means it is unset after its first run; ConfigureContent has to run again
    // to set it.
    _collectButton.LF = null;

    _gameProgressManager.VisibleProgress.RA();
    // The last argument calls YWF once YHF invokes it; the sound below plays right after YHF is
    // called, without waiting for that callback.
    _activityManager.YHF(GameLogic.ResourceType.Gems,
      _rewardValue,
      _collectGemValue,
      _animationAnchor,
      0.5f,
      1f,
      () => _activityManager.YWF());

    MasterAudio.PlaySoundAndForget("collect_valuable");
  }
}
