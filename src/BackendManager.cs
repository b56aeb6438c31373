/*
 * Sends the game's JSON POST requests to the backend and turns the replies into callbacks. Public
 * methods such as RegisterDevice, GetProgress or ValidatePurchase build a request body and pass it
 * to Request. Request adds device credentials when the call needs a session and retries transport
 * and parse failures with growing timeouts. It parses the reply, large ones on a background thread
 * that a coroutine polls. The base URL, timeout list and ping logic are static and shared, and a
 * 449 redirect rewrites that URL. Device id and token are loaded from PlayerPrefs in Awake and
 * saved after registration.
 */
using JetBrains.Annotations;
using P31RestKit;

using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Threading;

// ReSharper disable UseObjectOrCollectionInitializer

public sealed class BackendManager : MonoBehaviour
{
	/// <summary>
	/// Per-attempt timeouts in seconds, restored whenever the server sends an unusable list.
	/// </summary>
	static readonly int[] DefaultTimeouts = {7, 12, 21};
	/// <summary>
	/// Timeout list used by Request, where entry 0 is the first attempt and the last entry is the
	/// final retry; UpdateTimeouts may replace it.
	/// </summary>
	static List<int> Timeouts = new List<int>(DefaultTimeouts);
	/// <summary>
	/// Shared by every instance and by the static ping methods; CreateRequest appends the action
	/// name to it.
	/// </summary>
	static string serverUrl = ConstructServerBaseUrl("https://roperunner-api.example/");
	string deviceId;
	string authToken;

	ConfigManager configManager;
	NetworkUtilManager NetworkUtilManager;

	public event Action DeviceRegistered;

	static string ConstructServerBaseUrl(string serverOrLoadBalancerUrl)
	{
		string platform = "Android";

		// A trailing slash is added only when missing, so a base with or without one both end in
		// client/v12a/Android/ followed by the action.
		return serverOrLoadBalancerUrl + (serverOrLoadBalancerUrl.EndsWith("/") ? "" : "/") + "client/v12a" + "/" + platform + "/";
	}

	// ReSharper disable once InconsistentNaming
	public bool HasDeviceId
	{
		get { return !string.IsNullOrEmpty(deviceId); }
	}

	// ReSharper disable once InconsistentNaming
	public string DeviceId
	{
		get { return deviceId; }
	}

	[UsedImplicitly]
	void Awake()
	{
		// Installs the certificate check used by the HTTP layer before any request can be created.
		ServerHTTPManager.DefaultCertificateVerifyer = new CustomSSL();
		
		// Credentials are read before registering as a service, so dependents can query
		// HasDeviceId at once.
		LoadSettings();

		// ConfigManager is required and NetworkUtilManager optional; both arrive through the
		// setters below rather than being looked up per call.
		Services.Register<BackendManager>(this, new ServiceDependency[]
		{
			ServiceDependency.Require<ConfigManager>(SetConfigManager),
			ServiceDependency.Optional<NetworkUtilManager>(SetNetworkUtilManager)
		});

		ServerHTTPManager.MaxConnectionIdleTime = TimeSpan.FromSeconds(300);
	}

	/// <summary>
	/// Reloads the stored device credentials.
	/// </summary>
	public void ResetState()
	{
		LoadSettings();
	}

	void LoadSettings()
	{
		// A missing key yields an empty string, which HasDeviceId treats as unregistered.
		deviceId = PlayerPrefs.GetString("DeviceId");
		authToken = PlayerPrefs.GetString("AuthToken");

		if(NGDebug.DebugLogging)
			Debug.Log("Device id: " + deviceId);
	}
	
	void SaveSettings()
	{
		PlayerPrefs.SetString("DeviceId", deviceId);
		PlayerPrefs.SetString("AuthToken", authToken);
	}

	public void RegisterDevice(Action<string, string, JSON, long> onSuccess, Action<int> onError)
	{
		// Registration always starts from the default server, discarding any earlier 449 redirect.
		serverUrl = ConstructServerBaseUrl("https://roperunner-api.example/");

		JSON request = new JSON();
		request.Add("deviceIdentifier", SystemInfo.deviceUniqueIdentifier);
		request.Add("deviceModel", SystemInfo.deviceModel);
		request.Add("deviceOS", SystemInfo.operatingSystem);

		// Sent without session data, because no device id or token exists yet.
		Request("RegisterDevice", false, request, response =>
		{
			deviceId = response.Fetch("deviceId").String;
			authToken = response.Fetch("authToken").String;

			// Checked before SaveSettings, so an empty id is never written to PlayerPrefs.
			if(!HasDeviceId)
				throw new Exception("Missing device id from registration response!");

			SaveSettings();

			configManager.SetConfig(response.Fetch("config"), false);

			// Fires only after credentials are saved and config applied, followed by
			// DeviceRegistered for other listeners.
			ActionUtility.SafeInvoke(onSuccess, response.Fetch("playerName").String, response.Fetch("playerId").String, response.Fetch("progress"), GetServerTimeSeconds(response));
			ActionUtility.SafeInvoke(DeviceRegistered);
		}, (i, response) => ActionUtility.SafeInvoke(onError, i));
	}

	static long GetServerTimeSeconds(JSON response)
	{
		return response.Fetch("serverTimeSeconds").Integer;
	}

	public void ValidatePurchase(string transactionId, string receipt, string payload, Action<string> onSuccess, Action<int, JSON> onError)
	{
		JSON request = new JSON();
		request.Add("transactionId", transactionId);
		request.Add("receipt", receipt);
		request.Add("payload", payload);

		Request("ValidatePurchase", true, request, response =>
		{
			// A missing result is passed on as an empty string rather than null.
			onSuccess(response.Fetch("result").String ?? string.Empty);

		}, onError);
	}

	public void GetLeaderboard(Action<List<LeaderboardEntry>> onSucess, Action onError)
	{
		Request("GetLeaderboard", true, new JSON(), response =>
		{
			JSON entriesData = response.Fetch("entries");
			
			// A reply without an entries list is reported through onError, like a failed request.
			if(!entriesData.IsList)
			{
				Debug.LogWarning("Got leaderboard response without entries");
				onError();
				return;
			}

			// Ranks come from list order and start at 1: the first entry gets 1, the second 2.
			int rank = 0;
			List<LeaderboardEntry> entriesList = entriesData.List.ConvertAll(j => new LeaderboardEntry(++rank, j));
			onSucess(entriesList);
		}, (i, json) => onError());
	}

	public void GetFriendlyTournaments(Action<List<Tournament>> onSuccess, Action onError, bool initial)
	{
		Request("GetFriendlyTournaments", true, new JSON(), response =>
		{
			List<Tournament> tournaments = ParseTournaments(response);

			if(tournaments == null)
				ActionUtility.SafeInvoke(onError);
			else
				ActionUtility.SafeInvoke(onSuccess, tournaments);
		}, (i, response) => ActionUtility.SafeInvoke(onError));
	}

	public void GetGlobalTournaments(Action<List<Tournament>> onSuccess, Action onError)
	{
		Request("GetGlobalTournaments", true, new JSON(), response =>
		{
			List<Tournament> tournaments = ParseTournaments(response);

			if(tournaments == null)
				ActionUtility.SafeInvoke(onError);
			else
				ActionUtility.SafeInvoke(onSuccess, tournaments);
		}, (i, response) => ActionUtility.SafeInvoke(onError));
	}

	public List<Tournament> ParseTournaments(JSON response)
	{
		// Adjusts the shared time offset from the reply before the tournaments are read.
		NetworkUtilManager.UpdateOffset(response);

		JSON tournamentsData = response.Fetch("tournaments");

		if(!tournamentsData.IsList)
		{
			Debug.LogWarning("Got response without tournaments");
			// Null signals failure to both tournament callers, which then invoke onError.
			return null;
		}

		try
		{
			// One bad entry fails the whole list, because the exception is caught outside
			// ConvertAll.
			return tournamentsData.List.ConvertAll(j => new Tournament(j));
		}
		catch (Exception e)
		{
			Debug.LogException(new Exception("Exception parsing tournaments", e));
			return null;
		}
	}

	public void UploadConflictInformation(string fileId, int clientHash, JSON clientOperation, JSON clientProgress)
	{
		JSON request = new JSON();
		request.Add("id", fileId);
		request.Add("clientHash", clientHash);

		// The operation field is left out when null, while clientProgress is always added.
		if(clientOperation != null)
			request.Add("clientOperation", clientOperation);

		request.Add("clientProgress", clientProgress);

		// Fire-and-forget: no callbacks, so failures are only logged by Request.
		Request("ConflictDetails", true, request);
	}

	public void GetProgress(bool isNewSession, Action<int, JSON, long> onSuccess, Action<int> onError)
	{
		// A new session drops any redirect target and returns to the default server.
		if(isNewSession)
			serverUrl = ConstructServerBaseUrl("https://roperunner-api.example/");

		JSON request = new JSON();
		// The current config hash is sent so the reply's config can be applied through SetConfig.
		request.Add("configHash", configManager.GetConfigHash());
		request.Add("newSession", isNewSession);
		Request("GetProgress", true, request, response =>
		{
			configManager.SetConfig(response.Fetch("config"), false);
			ActionUtility.SafeInvoke(onSuccess, (int)response.Fetch("version").Integer, response.Fetch("progress"), GetServerTimeSeconds(response));
		}, (i, response) => ActionUtility.SafeInvoke(onError, i));
	}

	public void UpdateProgress(long baseVersion, int baseHash, IEnumerable<JSON> updates, bool isNewSession, GooglePlayData googlePlayData, Action<JSON> onSuccess, Action<int, JSON> onError)
	{
		if(isNewSession)
			serverUrl = ConstructServerBaseUrl("https://roperunner-api.example/");

		JSON request = new JSON();
		request.Add("baseVersion", baseVersion);
		request.Add("baseHash", baseHash);
		request.Add("configHash", configManager.GetConfigHash());
		request.Add("operations", new JSON(updates));

		// The flag is sent only when true, unlike GetProgress, which always sends it.
		if(isNewSession)
			request.Add("newSession", true);

		if(googlePlayData != null)
			request.Add("googlePlayLogin", googlePlayData.ToJSON());

		Request("UpdateProgress", true, request, response =>
		{
			configManager.SetConfig(response.Fetch("config"), false);
			ActionUtility.SafeInvoke(onSuccess, response);
		}, (i, response) =>
		{
			// Config from an error reply is applied too, before onError sees the status and body.
			configManager.SetConfig(response.Fetch("config"), false);
			ActionUtility.SafeInvoke(onError, i, response);
		});
	}

	public void FacebookLogin(string facebookId, string facebookToken, Action<string, List<FacebookUser>> onSuccess, Action onError)
	{
		JSON request = new JSON();
		request.Add("id", facebookId);
		request.Add("authToken", facebookToken);
		Request("FacebookLogin", true, request, response =>
		{
			string name = response.Fetch("fullName").String;
			// Friends are converted in reply order, and each JSON entry becomes one FacebookUser.
			List<JSON> friendsList = response.Fetch("friends").List;
			List<FacebookUser> friends = friendsList.ConvertAll(j => new FacebookUser(j));
			onSuccess(name, friends);
		}, (i, response) => onError());
	}

	public void SetPushData(string token, string language)
	{
		JSON request = new JSON();
		request.Add("token", token);
		request.Add("language", language);
		Request("SetPushData", true, request);
	}

	public void LogEvents(List<JSON> events, Action onSuccess, Action<int> onError)
	{
		JSON request = new JSON();

		JSON list = new JSON(JSON.Type.List);
		list.List.AddRange(events);
		request.Add("events", list);

		Request("LogEvents", true, request, response => ActionUtility.SafeInvoke(onSuccess), (i, response) => ActionUtility.SafeInvoke(onError, i));
	}

	private void LogSessionEvent(string action, double startTime, string result)
	{
		// Elapsed time is measured on the unscaled loop clock from the first attempt's start, so
		// retries are included.
		var deltaTime = TimeProvider.Instance.UnscaledBeginLoopTime - startTime;
		StatsManager.Collect(TimingCategory.Networking, deltaTime, action, result);
	}

	void Request(string action, bool sessionData, JSON json, Action<JSON> onSuccess = null, Action<int, JSON> onFailure = null, int timeoutIndex = -1, double logBeginTime = 0)
	{
		// Retries pass the original begin time; only a fresh call (0) takes the current time.
		double beginTime = logBeginTime <= 0 ? TimeProvider.Instance.UnscaledBeginLoopTime : logBeginTime;
		int lastIndex = Timeouts.Count - 1;
		// A negative index means a fresh call and starts at the last index. With three timeouts:
		// index 2 gives retryCount 0 and 7 s, then 1 gives 12 s, then 0 gives 21 s.
		timeoutIndex = timeoutIndex < 0 ? lastIndex : timeoutIndex;

		// Only the final attempt logs the transport failure kinds, so earlier failed tries leave
		// no FailedEmpty, FailedDecoding or FailedNoResponse entry.
		bool distinctTimeOut = timeoutIndex == 0;
		int retryCount = Mathf.Clamp(lastIndex - timeoutIndex, 0, lastIndex);

		// Transport and parse failures go through here: they retry with the next longer timeout
		// until index 0, then reach onFailure. HTTP error statuses bypass this and never retry.
		Action<int, JSON> failureHandler = (statusCode, response) =>
		{
			if( timeoutIndex <= 0 )
				ActionUtility.SafeInvoke(onFailure, statusCode, response);
			else
				Request( action, sessionData, json, onSuccess, onFailure, timeoutIndex - 1, beginTime );
		};

		HTTPRequest req = CreateRequest(action, Timeouts[retryCount], (request, response) =>
		{
			if(response == null || response.Data == null)
			{
				if(NGDebug.DebugLogging)
					Debug.LogWarning("Request to " + request.Uri + " turned out empty.");
				if( distinctTimeOut ){
					LogSessionEvent(action, beginTime, "FailedEmpty");
				}
				
				// Code -1 means no response data, -2 decoding or parsing failure, and -3 an empty
				// body.
				ActionUtility.SafeInvoke(failureHandler, -1, new JSON());
				return;
			}
		
			string responseText;
			try
			{
				responseText = response.DataAsText;
			}
			catch (Exception e)
			{
				Debug.LogException(new Exception("Request to " + request.Uri + " failed while decoding.", e));
				if( distinctTimeOut ){
					LogSessionEvent(action, beginTime, "FailedDecoding");
				}
				
				ActionUtility.SafeInvoke(failureHandler, -2, new JSON());
				return;
			}
		
			// Assume a connection issue with no response from the server
			if(string.IsNullOrEmpty(responseText))
			{
				Debug.LogWarning("Request to " + request.Uri + " failed without a response");
				if( distinctTimeOut ){
					LogSessionEvent(action, beginTime, "FailedNoResponse");
				}
				
				ActionUtility.SafeInvoke(failureHandler, -3, new JSON());
				return;
			}
			
			IEnumerator waitingWithObjectCreation = null;
			try
			{
				// Large responses are parsed on a background thread; the result is handled on the main thread
				ParsedResponse parsed = ParseResponse(responseText);
				
				// The handling below runs on the main thread once parsing is done, either at once
				// or after the background thread finishes.
				waitingWithObjectCreation = StartWaitForParsedResponse(parsed, () => {
					// A null result means the background parse threw; it is treated like a
					// decoding failure and retried.
					if(parsed.Json == null)
					{
						LogSessionEvent(action, beginTime, "FailedException" + retryCount);
						ActionUtility.SafeInvoke(failureHandler, -2, new JSON());
						return;
					}

					bool success = response.StatusCode == 200;
					JSON parseResult = parsed.Json;
					
					if(NGDebug.DebugLogging)
					{
						var responseString = NGDebug.VerboseLogging ? " Response: " + parseResult.Stringify() : string.Empty;
						if(success)
							NGDebug.Log("Request to " + request.Uri + " successful." + responseString);
						else
							Debug.LogWarning("Response to " + request.Uri + " failed with status " + response.StatusCode + "." + responseString);
					}
					
					if(success)
					{
						LogSessionEvent(action, beginTime, "Success" + retryCount);
						
						ActionUtility.SafeInvoke(onSuccess, parseResult);
					}
					else
					{
						LogSessionEvent(action, beginTime, "Status" + response.StatusCode + "Try" + retryCount);
						
						// 410 resets the server URL and shows an update dialog; onFailure is not
						// called in this case.
						if(response.StatusCode == 410)
						{
							serverUrl = ConstructServerBaseUrl("https://roperunner-api.example/");
							
							Services.Get<GearGUIManager>().OpenGenericDialog(
								"UpdateAvailable", new LocalizedText("dialog.update.title"), new LocalizedText("dialog.update.message"), DialogImage.Sad, DialogType.GreenPlay, null,
								new NGUIDialog.Button(new LocalizedText("dialog.update.button"), () => {
									// The update button opens the Android store on Android and the
									// iOS store link on other platforms.
									string url = Application.platform == RuntimePlatform.Android ? "https://play.google.com/store/apps/details?id=com.example.roperunner" : "https://itunes.apple.com/app/idAPP_STORE_ID?mt=8";
									NGDebug.Log("Trying to download a new update");
									Application.OpenURL(url);
								}, ButtonColor.Green));
							return;
						}
						
						// 449 forwards to another server: the URL is rebuilt from target and the
						// same action restarts with a full retry budget and new timing. Without a
						// target it falls through to onFailure.
						if(response.StatusCode == 449)
						{
							string target = parseResult.Fetch("target").String;
							
							if(target != null)
							{
								Debug.LogWarning("Forwarded to " + target);
								serverUrl = ConstructServerBaseUrl(target);
								Request(action, sessionData, json, onSuccess, onFailure, -1, 0);
								return;
							}
						}
						
						ActionUtility.SafeInvoke(onFailure, response.StatusCode, parseResult);
					}
				});
			}
			catch (Exception e)
			{
				// An inline parse of a short reply throws before the coroutine exists; the
				// coroutine is stopped only if it was already started.
				if(waitingWithObjectCreation != null)
					StopCoroutine(waitingWithObjectCreation);

				LogSessionEvent(action, beginTime, "FailedException" + retryCount);
				
				Debug.LogException(new Exception("Request to " + request.Uri + " failed during handling " + (NGDebug.VerboseLogging ? ("\n" + json) : ""), e));
				ActionUtility.SafeInvoke(failureHandler, -2, new JSON());
			}
		});

		// The body is set after the callback is built but before the session check, so the check
		// cannot be skipped by a body error.
		req.RawData = Encoding.UTF8.GetBytes(json.ToString());
		
		if(sessionData)
		{
			// Without a device id the request is not sent and neither callback runs; only a
			// warning is logged.
			if(!HasDeviceId)
			{
				string warning = "Trying to make a request without registration: " + action + (NGDebug.VerboseLogging ? (" " + json) : string.Empty);
				NGDebug.LogWarning(warning);
				return;
			}

			req.AddHeader("X-Device-ID", deviceId);
			req.AddHeader("X-Auth-Token", authToken);
		}

		NGDebug.Log("Sending request " + action + " (" + retryCount + ")" + (NGDebug.VerboseLogging ? (" " + json) : string.Empty));

		req.Send();
	}

	public static void PingServer()
	{
		// Ping uses a fixed 20-second timeout instead of the Timeouts list and sends no
		// credentials.
		HTTPRequest request = CreateRequest("Ping", 20, Ping);

		if(NGDebug.DebugLogging)
			Debug.Log("Pinging server");
		
		request.Send();
	}

	public static HTTPRequest CreateRequest(string action, int seconds, HTTPRequestCallbackDelegate callback)
	{
		// Every backend call is a POST to serverUrl plus the action name, with the same value for
		// connect and total timeout.
		HTTPRequest request = new HTTPRequest(new Uri(serverUrl + action), HTTPMethods.Post, callback);
		request.ConnectTimeout = TimeSpan.FromSeconds(seconds);
		request.Timeout = TimeSpan.FromSeconds(seconds);
		request.UseAlternateSSL = true;

		request.AddHeader("Content-Type", "application/json");
		request.AddHeader("Accept-Encoding", "gzip");

		return request;
	}

	static ParsedResponse ParseResponse(string text)
	{
		ParsedResponse parsed = new ParsedResponse();

		// Replies over 4096 characters are parsed off the main thread at lowest priority; shorter
		// ones are parsed inline and any exception reaches the caller.
		if(text.Length > 4096)
		{
			Thread thread = new Thread(() =>
			{
				try
				{
					parsed.Json = new JSON(text, -2, false, false);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				// IsDone is set after Json, so a reader that sees IsDone true also finds Json
				// assigned, or null if parsing failed.
				parsed.IsDone = true;
			});
			thread.Priority = System.Threading.ThreadPriority.Lowest;
			thread.Start();
		}
		else
		{
			parsed.Json = new JSON(text, -2, false, false);
			parsed.IsDone = true;
		}

		return parsed;
	}

	IEnumerator StartWaitForParsedResponse(ParsedResponse parsed, Action onParsed)
	{
		// The enumerator is returned so Request can stop the coroutine if handling fails later.
		IEnumerator routine = WaitForUnityThreadCreation(parsed, onParsed);
		StartCoroutine(routine);
		return routine;
	}

	static IEnumerator WaitForUnityThreadCreation(ParsedResponse parsed, Action onParsed)
	{
		// Polls once per frame until the parse flag is set.
		while(!parsed.IsDone)
			yield return null;

		onParsed();
	}

	public static void UpdateTimeouts(JSON timeoutsData)
	{
		// After reading, the list must be non-empty with a first timeout of at least 5 seconds.
		// For example, a list starting with 3 brings back the defaults.
		JSONUtility.ReadList<int>(timeoutsData, Timeouts, ParseTimeout);

		if(Timeouts.Count == 0 || Timeouts[0] < 5)
		{
			NGDebug.LogWarning("Received invalid timeout data from the server. Using defaults.");
			Timeouts = new List<int>(DefaultTimeouts);
		}
	}

	void SetConfigManager(ConfigManager manager)
	{
		configManager = manager;
	}

	void SetNetworkUtilManager(NetworkUtilManager manager)
	{
		NetworkUtilManager = manager;
	}

	static void Ping(HTTPRequest request, HTTPResponse response)
	{
		// A missing response or any status other than 449 ends the ping with no further action.
		if (response == null)
			return;

		if(NGDebug.DebugLogging)
			Debug.Log("Server ping response status: " + response.StatusCode);

		// Redirect to intended server
		if(response.StatusCode != 449)
			return;

		try
		{
			// On 449 the server URL is replaced by the reply's target and the ping repeats against
			// it.
			JSON json = new JSON(response.DataAsText, -2, false, false);
			string target = json.Fetch("target").String;

			if(target != null)
			{
				serverUrl = ConstructServerBaseUrl(target);
				PingServer();
			}
		}
		catch (Exception e)
		{
			Debug.LogException(new Exception("Ping request redirection failed!", e));
		}
	}

	static int ParseTimeout(JSON entry)
	{
		return (int)entry.Integer;
	}

	/// <summary>
	/// Shared between the parsing thread and the main-thread coroutine; IsDone is the only signal
	/// that Json is ready.
	/// </summary>
	public sealed class ParsedResponse
	{
		public JSON Json;
		public bool IsDone;
	}
}
