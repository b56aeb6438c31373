/*
 * Tracks Facebook sign-in through the four-step State and, once the Facebook SDK holds a token,
 * checks in with the game server to get the user's name and friend list. Init runs only after the
 * registry supplies ServerConnector and ProgressManager. SDK start-up, SignIn and progress-manager
 * change events all lead to SetCredentials and OnProgressChanged, which call CheckInWith and end
 * in LoggedIn, or in Reset on failure. Each State assignment fires OnStateChange and passes the
 * LoggedIn flag to Achievements.Unlock. The class also loads profile pictures for "fb:" ids and
 * sends friend invites.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using P31RestKit;
using Quanta.Client.Mono;
using UnityEngine;
using A;
using Debug = UnityEngine.Debug;

public class FacebookLoginHelper : MonoBehaviour
{
	public enum State
	{
		Initializing,
		NotLoggedIn,
		LoggingIn,
		LoggedIn
	}

	private string _id;
	private string _authToken;
	private State _state;

	private ServerConnector _serverConnector;
	private ProgressManager _progressManager;
	public event Action OnStateChange;
	public static string SocialIdPrefix;
	public FacebookUser User { get; private set; }
	public List<FacebookUser> Friends { get; private set; }

	public State CurrentState
	{
		get { return _state; }
		// Fires the event even when the value is unchanged, for example when OnProgressChanged
		// sets LoggingIn while already LoggingIn.
		private set
		{
			_state = value;
			OnStateChange.SafeInvoke();
			Achievements.Unlock(_state == State.LoggedIn);
		}
	}

	[UsedImplicitly]
	private void Awake()
	{
		// Init is handed over together with the two required dependencies, so both fields are
		// assigned before Init reads _progressManager.
		Registry.Add<FacebookLoginHelper>(this, () => Init(), Dependency.Required<ServerConnector>(v => _serverConnector = v), Dependency.Required<ProgressManager>(v => _progressManager = v));
	}

	private void Init()
	{
		_progressManager.OnChange += OnProgressChanged;
		Facebook.Unity.FB.Init(() =>
		{
			Facebook.Unity.FB.ActivateApp();

			if(Facebook.Unity.FB.IsLoggedIn)
			{
				SetCredentials(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
			}
			else
			{
				if(SBR.CA)
				{
					Debug.Log("FLH: initialized, but not logged it");
				}

				// Moves the state from Initializing to NotLoggedIn, so listeners learn that the
				// SDK is ready.
				Reset();
			}
		});
	}

	private void Reset()
	{
		if(SBR.CA)
		{
			Debug.Log("FLH: reset credentials");
		}

		User = null;
		Friends = null;
		// _id is kept here, but OnProgressChanged ignores it once the state is NotLoggedIn.
		_authToken = null;
		CurrentState = State.NotLoggedIn;
	}

	private void SetCredentials(string id, string authToken)
	{
		_id = id;
		_authToken = authToken;
		CurrentState = State.LoggingIn;

		if(SBR.CA)
		{
			Debug.Log("FLH: authenticated as " + id + ", checking in");
		}

		// If progress is not initialized yet, the check-in waits until OnChange calls
		// OnProgressChanged.
		if(_progressManager.IsInitialized)
		{
			OnProgressChanged(false);
		}
	}

	private void OnProgressChanged(bool isConflict)
	{
		// Conflicting progress is ignored, and a null _id means no credentials have been set yet.
		if(isConflict || _id == null)
		{
			return;
		}

		// Only re-checks in while a login is pending or done, so progress changes never log a
		// signed-out user back in.
		if(CurrentState != State.LoggingIn && CurrentState != State.LoggedIn)
		{
			return;
		}

		CurrentState = State.LoggingIn;

		// On success the returned name and friends become User and Friends; the failure callback
		// is Reset.
		_serverConnector.CheckInWith(_id, _authToken, (fullName, friends) =>
		{
			User = new FacebookUser(_id, fullName);
			Friends = friends;

			if(SBR.CA)
			{
				Debug.Log("FLH: logged in as " + User + " with " + Friends.AsString());
			}

			CurrentState = State.LoggedIn;
		}, Reset);
	}

	public void SignIn()
	{
		if(Facebook.Unity.FB.IsLoggedIn)
		{
			SetCredentials(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
		}
		else
		{
			// LoggingIn is set before the SDK dialog opens, so listeners see the pending login.
			CurrentState = State.LoggingIn;
			Facebook.Unity.FB.LogInWithReadPermissions(new List<string>
			{
				"public_profile",
				"email",
				"user_friends"
			}, result =>
			{
				// An error, a cancel, or a finished dialog without a session each lead to Reset;
				// only a real session reaches SetCredentials.
				if(!string.IsNullOrEmpty(result.Error))
				{
					Debug.LogWarning("FLH: failed to login due to error: " + result.Error);
					Reset();
				}
				else if(result.Cancelled)
				{
					Debug.Log("FLH: user canceled login request");
					Reset();
				}
				else if(!Facebook.Unity.FB.IsLoggedIn)
				{
					Debug.LogWarning("FLH: login completed but no not logged in :-/");
					Reset();
				}
				else
				{
					SetCredentials(Facebook.Unity.AccessToken.CurrentAccessToken.UserId, Facebook.Unity.AccessToken.CurrentAccessToken.TokenString);
				}
			});
		}
	}

	public void SignOut()
	{
		if(Facebook.Unity.FB.IsLoggedIn)
		{
			Facebook.Unity.FB.LogOut();
		}

		// Reset runs even when the SDK had no session, so local state is always cleared.
		Reset();
	}


	[NotNull]
	public CNA GetUserImage([NotNull] string socialId)
	{
		// Only ids with the "fb:" prefix have a picture. Any other id gets CNA.Null().
		if(!socialId.StartsWith("fb:"))
		{
			return CNA.getFailed();
		}

		// For example, "fb:123" gives facebookId "123", which is cached under "fb_123" and fetched
		// at 100 by 100.
		var facebookId = socialId.Substring("fb:".Length);

		return CNA.load("fb_" + facebookId, callback => GetFacebookPictureRequest(facebookId, 100, callback));
	}

	private void GetFacebookPictureRequest(string facebookId, int size, Action<Texture2D, bool> callback)
	{
		var uri = new Uri("https://graph.facebook.com/v2.5" + GetFacebookPictureUrl(facebookId, size, size));

		var request = new RestRequest(uri, (originalrequest, response) =>
		{
			if(response != null && response.IsSuccessful)
			{
				if(SBR.CA)
				{
					Debug.Log("User image received for: " + facebookId);
				}

				callback(response.Texture, false);
			}
			else
			{
				if(SBR.CA)
				{
					Debug.Log("User image for " + facebookId + " resulted in error: " + (response != null ? response.StatusCode.ToString() : "no response"));
				}

				// Both outcomes pass false as the second argument; on failure the texture is null.
				callback(null, false);
			}
		})
		{
			CustomCertificateVerifyer = new ServerConnector.CustomCertificateVerifyer()
		};

		request.Execute();
	}

	private static string GetFacebookPictureUrl(string facebookId, int? width = null, int? height = null, string type = null)
	{
		const string url = "/{0}/picture";

		// With width and height 100 and id "123", this gives "&width=100&height=100", and the
		// result is "/123/picture?&width=100&height=100".
		var parameters = (width != null ? "&width=" + width : string.Empty) + 
		                 (height != null ? "&height=" + height : string.Empty);

		var ret = string.Format(url, facebookId);
		if(parameters != string.Empty)
		{
			ret += "?" + parameters;
		}

		return ret;
	}

	public void InviteFriends(Action success)
	{
		Facebook.Unity.FB.AppRequest(
			message: ZXR.VA("facebook.invite.text1", null),
			data: null,
			title: ZXR.VA("facebook.invite.text2", null),
			callback: result =>
			{
				if(SBR.CA)
				{
					Debug.Log("AppRequestCallback");
				}

				if(result != null)
				{
					var dict = result.ResultDictionary;
					object param;
					// A "cancelled" key takes priority over "request"; success runs only when
					// "request" is present, and not at all for a null result.
					if(dict.TryGetValue("cancelled", out param))
					{
						if(SBR.CA)
						{
							Debug.Log("Request cancelled");
						}
					}
					else if(dict.TryGetValue("request", out param))
					{
						if(SBR.CA)
						{
							Debug.Log("Request sent");
						}

						success();
					}
				}

			});
	}
}
