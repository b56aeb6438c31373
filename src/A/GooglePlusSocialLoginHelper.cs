/*
 * Signs the player into Google Play Games, then into the game server with the resulting
 * credentials. Initialize tries to log in unless the JRF.NA flag is set. Logout sets that flag so
 * later automatic attempts are skipped, and TryToLoginToPGS clears it for an explicit attempt.
 * Both authentication handlers remove themselves before acting. On success the handler stores the
 * credentials, raises OnStateChanged, starts the server-login coroutine and synchronizes
 * achievements.
 */
using System;
using System.Linq;
using Prime31;
using Networking.Main;
using UnityEngine;

namespace A
{
	public sealed class GooglePlusSocialLoginHelper : Service
	{
		public static string SocialIdPrefix;

		public event Action OnStateChanged;

		[SXF] protected ServerConnection _serverConnector;
		[SXF] protected UXA _popupManager;
		[SXF] protected QXA _progressManager;
		[SXF] protected OWA _worldManager;
		[SXF] protected AchievementManager _achievementManager;

		private SocialCredentials _socialCredentials;

		public SocialCredentials SocialCredentials
		{
			get { return _socialCredentials; }
			private set { _socialCredentials = value; }
		}

		public bool IsLoggedIn
		{
			// True as soon as credentials are stored locally, which happens before the server
			// answers.
			get { return SocialCredentials != null; }
		}

		protected override void Initialize()
		{
			base.Initialize();
			AttemptSocialLogin();
		}

		public void AttemptSocialLogin()
		{
			if (!JRF.NA)
			{
				TryToLoginToPGS();
			}
		}

		public void TryToLoginToPGS()
		{
			JRF.NA = false;
			TryToLoginToTheServer();
		}

		protected void Reset()
		{
			SocialCredentials = null;
		}

		protected void StartLoginToTheServer(SocialCredentials credentials)
		{
			SocialCredentials = credentials;
			// Listeners are notified before the server request is sent.
			OnStateChanged.I();
			StartCoroutine(StartLoginToTheServerCoroutine(credentials, false));
		}

		[System.Diagnostics.DebuggerHidden]
		private System.Collections.IEnumerator StartLoginToTheServerCoroutine(SocialCredentials credentials,
			bool confirmSwitch)
		{
			// Polls once per frame until the connection's FEJ is true, with no time limit.
			while (!_serverConnector.FEJ)
			{
				yield return null;
			}

			_serverConnector.OEJ<SocialLoginRequest, SocialLoginResponse>(
				new SocialLoginRequest
				{
					SocialLogin = credentials,
					ConfirmSwitch = confirmSwitch
				},
				response =>
				{
				        switch (response.Result)
				        {
				            case SocialLoginResult.NotChanged:
				                break;
				            case SocialLoginResult.Linked:
				                break;
				            // If the server reports another account, a popup is shown, and its
				            // confirm callback reruns this coroutine with confirmSwitch set to
				            // true. NotChanged and Linked need no further action.
				            case SocialLoginResult.NeedConfirmation:
				                _popupManager.DUF(response.OtherAccount,
				                    () => { StartCoroutine(StartLoginToTheServerCoroutine(credentials, true)); });
				                break;
				            case SocialLoginResult.Switched:
				                _progressManager.ZOF();
				                break;
				        }
				},
				null);
		}

		private void ResetAndDisableAutoSocialLogin()
		{
			Reset();
			JRF.NA = true;
		}

		private void TryToLoginToTheServer()
		{
			// Both handlers start as null so that each lambda can unsubscribe the other.
			Action<string> onAuthenticationSucceeded = null;
			Action<string> onAuthenticationFailed = null;

			onAuthenticationSucceeded = id =>
			{
				GPGManager.authenticationSucceededEvent -= onAuthenticationSucceeded;
				GPGManager.authenticationFailedEvent -= onAuthenticationFailed;
				GPGPlayerInfo playerInfo = PlayGameServices.getLocalPlayerInfo();
				StartLoginToTheServer(new SocialCredentials(id, playerInfo.name));
				_achievementManager.SynchronizeAchievements();
			};

			onAuthenticationFailed = error =>
			{
				GPGManager.authenticationSucceededEvent -= onAuthenticationSucceeded;
				GPGManager.authenticationFailedEvent -= onAuthenticationFailed;
				JLA.YDF("SLH: PGS authentication failed. Error: " + error);
				// Errors that contain any of these substrings are only logged; any other error
				// also shows a failure dialog. Credentials are reset in both cases.
				string[] ignoredErrors =
				{
					"serviceErrorCode:Unknown error code 16",
					"serviceErrorCode:CANCELED",
					"serviceErrorCode:SIGN_IN_REQUIRED",
					"serviceErrorCode:SERVICE_VERSION_UPDATE_REQUIRED",
					"Unknown error",
					"Canceled"
				};
				if (!ignoredErrors.Any(error.Contains))
				{
					Debug.LogError("SLH: Google Play authentication failed. Error: " + error);
					_popupManager.WWF("GooglePlayLoginFailed", new EQF("dialog.loginfailure.title"),
						new EQF("dialog.loginfailure.message"), DialogType.Normal);
				}
				Reset();
			};

			GPGManager.authenticationSucceededEvent += onAuthenticationSucceeded;
			GPGManager.authenticationFailedEvent += onAuthenticationFailed;

			// If a player is already signed in with an id, the success handler runs at once, which
			// also unsubscribes both handlers. Otherwise authenticate raises one of the two events
			// later.
			string playerId = PlayGameServices.getLocalPlayerInfo().playerId;
			bool isSignedIn = PlayGameServices.isSignedIn();
			if (isSignedIn && playerId != null)
			{
				onAuthenticationSucceeded(playerId);
				return;
			}

			PlayGameServices.authenticate();
		}

		/// <summary>
		/// Clears credentials and disables automatic login before signing out of the plugin.
		/// </summary>
		public void Logout()
		{
			ResetAndDisableAutoSocialLogin();
			PlayGameServices.signOut();
		}
	}
}
