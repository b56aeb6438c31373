/*
 * Handles Facebook login and the matching game-server login through a four-value State. Initialize
 * starts the SDK, and its callback either uses an existing access token or resets. SetCredentials
 * moves to LoggingIn. The server request goes out from OnProgressChanged, either at once when
 * progress is loaded and the connection ready, or later when the progress manager raises SL. A
 * matching server success moves to LoggedIn; a failure resets and shows an error dialog.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using A;
using Networking.Main;

public class FacebookSocialLoginHelper : Service
{
    public enum State
    {
        Initializing,
        NotLoggedIn,
        LoggingIn,
        LoggedIn
    }

    public static string SocialIdPrefix;

    public SocialFriend User { get; private set; }
    public List<SocialFriend> Friends { get; private set; }
    public State CurrentState
    {
        get { return _state; }
        // Each assignment, even to the same value, raises OnStateChange and calls
        // RegisteredSuccessfully, which gets true only for LoggedIn. So each Reset reports a
        // failed registration.
        private set
        {
            _state = value;
            OnStateChange.I();
            _analyticsManager.RegisteredSuccessfully(_state == State.LoggedIn, _id);
        }
    }
    public event Action OnStateChange;

    [SXF] private ServerConnection _serverConnector;
    [SXF] private UXA _activityManager;
    [SXF] private ALA _progressManager;
    [SXF] private APSManager _analyticsManager;

    private string _id;
    private string _authToken;
    private State _state;

    protected override void Initialize()
    {
        _progressManager.SL += OnProgressChanged;
        FB.Init(() =>
        {
            FB.ActivateApp();
            FB.LogAppEvent("fb_mobile_activate_app", null, null);
            if (FB.IsLoggedIn)
            {
                SetCredentials(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
            }
            else
            {
                Reset();
            }
        });
        base.Initialize();
    }

    private void Reset()
    {
        // _id is kept, but later OnProgressChanged calls still stop because the state becomes
        // NotLoggedIn.
        User = null;
        Friends = null;
        _authToken = null;
        CurrentState = State.NotLoggedIn;
    }

    private void SetCredentials(string id, string authToken)
    {
        _id = id;
        _authToken = authToken;
        CurrentState = State.LoggingIn;
        // If progress is not loaded or the connection is not ready, nothing is sent now; the SL
        // subscription sends the request later.
        if (_progressManager.LIJ && _serverConnector.FEJ)
        {
            OnProgressChanged(_progressManager.RXF, UpdateProgressReason.NotChanged);
        }
    }

    private void OnProgressChanged(WNF gameProgress, UpdateProgressReason reason)
    {
        // Requests are sent only with an id and while in LoggingIn, so progress changes after
        // login send no further requests.
        if (_id == null || CurrentState != State.LoggingIn)
        {
            return;
        }
        _serverConnector.OEJ<FacebookLoginRequest, FacebookLoginOkResponse>(
            new FacebookLoginRequest
            {
                Id = _id,
                AuthToken = _authToken
            },
            OnFacebookLoginSuccess,
            OnFacebookLoginFailure
        );
    }

    private void OnFacebookLoginSuccess(FacebookLoginOkResponse response)
    {
        // A response for an id other than the current one is ignored, and the state is left
        // unchanged.
        if (response.Id != _id)
        {
            return;
        }

        User = new SocialFriend(_id, response.FullName);
        Friends = response.Friends;
        CurrentState = State.LoggedIn;
        // ZIF(false) is called only while the Facebook reward has not been received.
        if (!_progressManager.RXF.FF.FacebookRewardReceived)
        {
            _progressManager.ZIF(false);
        }
    }

    private void OnFacebookLoginFailure(string error)
    {
        Reset();
        _activityManager.WWF("FacebookError", EQF.RA("dialog.facebook.error.title"),
            EQF.RA("dialog.facebook.error.message"), DialogType.Normal);
    }

    public void SignIn()
    {
        // With an existing SDK session, the login dialog is skipped and the current token is
        // reused.
        if (FB.IsLoggedIn)
        {
            SetCredentials(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
            return;
        }

        // The state is set before the dialog opens. An error, a cancellation or a missing session
        // afterwards resets it to NotLoggedIn.
        CurrentState = State.LoggingIn;

        FB.LogInWithReadPermissions(new List<string> {"public_profile", "email", "user_friends"},
            result =>
            {
                if (!String.IsNullOrEmpty(result.Error))
                {
                    JLA.YDF("FLH: failed to login due to error: " + result.Error);
                    Reset();
                    return;
                }

                if (result.Cancelled)
                {
                    Reset();
                    return;
                }

                if (!FB.IsLoggedIn)
                {
                    JLA.YDF("FLH: login completed but no not logged in :-/");
                    Reset();
                    return;
                }

                SetCredentials(AccessToken.CurrentAccessToken.UserId, AccessToken.CurrentAccessToken.TokenString);
            });
    }

    public void SignOut()
    {
        if (FB.IsLoggedIn)
        {
            FB.LogOut();
        }
        // Reset runs even when there is no SDK session, so the state always ends at NotLoggedIn
        // and listeners are notified.
        Reset();
    }

    public void InviteFriends(Action success)
    {
        FB.AppRequest(message: JQF.WF(new EQF("facebook.invite.text1")), 
                      title: JQF.WF(new EQF("facebook.invite.text2")),
                      callback: result =>
                      {
                          // success runs only for a non-null result whose dictionary has no
                          // "cancelled" key and does have a "request" key.
                          if (result != null)
                          {
                              var resultDictionary = result.ResultDictionary;
                              if (resultDictionary.TryGetValue("cancelled", out object cancelled) ||
                                  !resultDictionary.TryGetValue("request", out object _))
                              {
                                  return;
                              }
                              success();
                          }
                      });

    }
}
