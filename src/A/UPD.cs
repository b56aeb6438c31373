/*
 * Client for the game server API. It registers the device, keeps the device id and token in
 * PlayerPrefs, and sends JSON requests with those headers to a static base URL shared by every
 * instance and by the ping. SendRequest makes up to three attempts with growing timeouts. It turns
 * empty, undecodable or unparsable replies into negative status codes. Status 410 shows a blocking
 * update dialog, and status 449 moves the base URL to a server named in the reply. Replies longer
 * than 4096 characters are parsed on a worker thread while a coroutine polls for completion. Each
 * successful reply then reaches the endpoint-specific handler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Platform = UnityEngine.Application;
using DebugUpdate = UnityEngine.MonoBehaviour;
using Text = System.Text.Encoding;
using UnityEngine;
using Time = UnityEngine.Time;

namespace A
{
    public sealed class UPD : DebugUpdate
    {
        public event Action YD;

        private const string DefaultServerUrl = "https://game-api.example/";

        /// <summary>
        /// Adds a slash only when needed, so "x" and "x/" both give "x/client/v9d/Android/".
        /// </summary>
        private static string BuildBaseUrl(string server)
        {
            const string platform = "/Android/";
            return server + (server.EndsWith("/") ? string.Empty : "/") + "client/v9d" + platform;
        }
        /// <summary>
        /// Reset to the default at registration, on new sessions and on status 410. A 449 reply
        /// replaces it with its target, and later requests use the new value.
        /// </summary>
        private static string serverUrl = BuildBaseUrl(DefaultServerUrl);
        private static UNN pingCallback;
        private string deviceId;
        private string authToken;
        private GUD config;

        /// <summary>
        /// Indexed by attempt number, so the first attempt gets 7 seconds and the third gets 21.
        /// </summary>
        private readonly int[] timeouts = new int[] { 7, 12, 21 };

        public bool MD
        {
            get { return !string.IsNullOrEmpty(deviceId); }
        }

        public string OD
        {
            get { return deviceId; }
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Installed before any request is built, so every connection's certificate passes
            // RPD's check.
            A.TD.DefaultCertificateVerifyer = new RPD();
            LoadCredentials();
            QFN.VD<UPD>(this, new[] { FDN.VD<GUD>(OnConfigReady) });
            A.TD.MaxConnectionIdleTime = TimeSpan.FromSeconds(300);
        }

        public void ZD()
        {
            LoadCredentials();
        }

        private void LoadCredentials()
        {
            deviceId = PlayerPrefs.GetString("DeviceId");
            authToken = PlayerPrefs.GetString("AuthToken");
            if (PRD.VN) Debug.Log("Device id: " + deviceId);
        }

        private void SaveCredentials()
        {
            PlayerPrefs.SetString("DeviceId", deviceId);
            PlayerPrefs.SetString("AuthToken", authToken);
        }

        /// <summary>
        /// Registration is the only request sent without credentials; it starts from the default
        /// server.
        /// </summary>
        public void JD([NotNull] Action<string, string, HFN, long> onSuccess, [NotNull] Action<int> onFailure)
        {
            serverUrl = BuildBaseUrl(DefaultServerUrl);
            var data = new HFN();
            data.TN("deviceIdentifier", SystemInfo.deviceUniqueIdentifier);
            data.TN("deviceModel", SystemInfo.deviceModel);
            data.TN("deviceOS", SystemInfo.operatingSystem);
            SendRequest("RegisterDevice", false, data, OnRegistered, OnRegistrationFailed);

            #region Internal handlers

            void OnRegistered(HFN response)
            {
                deviceId = response.UN("deviceId").MD;
                authToken = response.UN("authToken").MD;
                // The id and token are already assigned when this throws, but SaveCredentials has
                // not run, so they are not persisted.
                if (!MD) throw new Exception("Missing device id from registration response!");
                SaveCredentials();
                config.ED(response.UN("config"), false);
                // Arguments in order: player name, player id, progress object, server time in
                // seconds.
                FFN.I(onSuccess, response.UN("playerName").MD, response.UN("playerId").MD, response.UN("progress"), GetServerTime(response));
                FFN.I(YD);
            }

            void OnRegistrationFailed(int status, HFN response)
            {
                FFN.I(onFailure, status);
            }

            #endregion
        }

        private static long GetServerTime(HFN response)
        {
            return response.UN("serverTimeSeconds").UD;
        }

        public void PD(string transactionId, string receipt, string payload, Action<string> onSuccess, Action<int, HFN> onFailure)
        {
            var data = new HFN();
            data.TN("transactionId", transactionId);
            data.TN("receipt", receipt);
            data.TN("payload", payload);
            SendRequest("ValidatePurchase", true, data, OnValidated, onFailure);

            #region Internal handlers
            // A missing result is passed on as an empty string rather than null.
            void OnValidated(HFN response) => onSuccess(response.UN("result").MD ?? string.Empty);
            #endregion
        }

        public void SD([NotNull] Action<List<URD>> onSuccess, [NotNull] Action onFailure)
        {
            SendRequest("GetTournaments", true, new HFN(), OnReceived, OnFailed);

            #region Internal handlers
            void OnReceived(HFN response) => CD(response, onSuccess, onFailure);
            void OnFailed(int status, HFN response) => onFailure();
            #endregion
        }

        /// <summary>
        /// Any exception thrown while building a tournament reports failure instead of returning a
        /// partial list.
        /// </summary>
        public static void CD(HFN response, [NotNull] Action<List<URD>> onSuccess, [NotNull] Action onFailure)
        {
            var res = response.UN("tournaments");
            if (!res.WN)
            {
                Debug.LogWarning("Got response without tournaments");
                onFailure();
                return;
            }
            List<URD> list;
            try { list = res.TD.ConvertAll(CreateTournament); }
            catch (Exception e) { PRD.RN("Exception parsing tournaments", e); onFailure(); return; }
            onSuccess(list);
        }

        /// <summary>
        /// Sent without callbacks, so the outcome is never reported; clientOperation is included
        /// only when given.
        /// </summary>
        public void GD([NotNull] string id, [NotNull] int clientHash, HFN clientOperation, HFN clientProgress)
        {
            var data = new HFN();
            data.TN("id", id);
            data.TN("clientHash", clientHash);
            if (clientOperation != null) data.TN("clientOperation", clientOperation);
            data.TN("clientProgress", clientProgress);
            SendRequest("ConflictDetails", true, data);
        }

        /// <summary>
        /// Applies the config from the reply before reporting the version, progress and server
        /// time.
        /// </summary>
        public void KD(bool newSession, Action<int, HFN, long> onSuccess, Action<int> onFailure)
        {
            if (newSession) serverUrl = BuildBaseUrl(DefaultServerUrl);
            var data = new HFN();
            data.TN("configHash", config.BD());
            data.TN("newSession", newSession);
            SendRequest("GetProgress", true, data, OnReceived, OnFailed);

            #region Internal handlers

            void OnReceived(HFN response)
            {
                config.ED(response.UN("config"), false);
                FFN.I(onSuccess, (int)response.UN("version").UD, response.UN("progress"), GetServerTime(response));
            }

            void OnFailed(int status, HFN response)
            {
                FFN.I(onFailure, status);
            }
            #endregion
        }

        /// <summary>
        /// Sends the whole operation list in a single request; newSession and googlePlayLogin are
        /// added only when set.
        /// </summary>
        public void LD(long baseVersion, int baseHash, [NotNull] IEnumerable<HFN> operations, bool newSession, VCD googlePlayLogin, [NotNull] Action<HFN> onSuccess, [NotNull] Action<int, HFN> onFailure)
        {
            if (newSession) serverUrl = BuildBaseUrl(DefaultServerUrl);
            var data = new HFN();
            data.TN("baseVersion", baseVersion);
            data.TN("baseHash", baseHash);
            data.TN("configHash", config.BD());
            data.TN("operations", new HFN(operations));
            if (newSession) data.TN("newSession", true);
            if (googlePlayLogin != null) data.TN("googlePlayLogin", googlePlayLogin.DD());
            SendRequest("UpdateProgress", true, data, OnUpdated, OnFailed);

            #region Internal handlers

            void OnUpdated(HFN response)
            {
                config.ED(response.UN("config"), false);
                FFN.I(onSuccess, response);
            }

            // The config from the reply is applied on failure as well as success.
            void OnFailed(int status, HFN response)
            {
                config.ED(response.UN("config"), false);
                FFN.I(onFailure, status, response);
            }
            #endregion
        }

        public void QD(string id, string token, [NotNull] Action<string, List<FacebookUser>> onSuccess, [NotNull] Action onFailure)
        {
            var data = new HFN();
            data.TN("id", id);
            data.TN("authToken", token);
            SendRequest("FacebookLogin", true, data, OnLoggedIn, OnFailed);

            #region Internal handlers
            void OnLoggedIn(HFN response) => onSuccess(response.UN("fullName").MD, response.UN("friends").TD.ConvertAll(CreateFriend));
            void OnFailed(int status, HFN response) => onFailure();
            FacebookUser CreateFriend(HFN friend) => new FacebookUser(friend);
            #endregion
        }

        /// <summary>
        /// Sent without callbacks; the outcome is not reported.
        /// </summary>
        public void FN(string token, string language)
        {
            var data = new HFN();
            data.TN("token", token);
            data.TN("language", language);
            SendRequest("SetPushData", true, data);
        }

        private void ReportTiming(string endpoint, double startTime, string result)
        {
            var duration = TDN.WD.YD - startTime;
            ACD.JD(TimingCategory.Networking, duration, endpoint, result);
        }

        /// <summary>
        /// Retry trace: retries -1 sets attemptsLeft 2, attempt 0 and a 7 s timeout. The retries go
        /// out with 1 (attempt 1, 12 s) and then 0 (attempt 2, 21 s, last attempt). After that,
        /// RetryOrFail calls onFailure. The first start time is kept across retries, so the
        /// reported timing covers every attempt.
        /// </summary>
        private void SendRequest(string endpoint, bool authenticated, [NotNull] HFN data, Action<HFN> onSuccess = null, Action<int, HFN> onFailure = null, int retries = -1, double startTime = 0)
        {
            var start = startTime <= 0 ? TDN.WD.YD : startTime;
            var attemptsLeft = retries < 0 ? 2 : retries;
            var isLastAttempt = attemptsLeft == 0;
            var attempt = Mathf.Clamp(2 - attemptsLeft, 0, 2);
            Action<int, HFN> onAttemptFailed = RetryOrFail;
            var request = BN(endpoint, timeouts[attempt], new UNN(OnResponse));
            request.RawData = Text.UTF8.GetBytes(data.ToString());
            if (authenticated)
            {
                // If the device is not registered, the method logs and returns, and neither
                // callback runs.
                if (!MD) { Debug.LogError("Trying to make a request without registration: " + endpoint + (PRD.BN ? " " + data : string.Empty)); return; }
                request.RV("X-Device-ID", deviceId);
                request.RV("X-Auth-Token", authToken);
            }
            DID.YD($"Sending request {endpoint} ({attempt}){(PRD.BN ? " " + data : string.Empty)}");
            request.XB();

            #region Internal handlers

            // Captures attemptsLeft from the attempt that created it, so each retry counts down
            // once.
            void RetryOrFail(int status, HFN response)
            {
                if (attemptsLeft <= 0) FFN.I(onFailure, status, response);
                else SendRequest(endpoint, authenticated, data, onSuccess, onFailure, attemptsLeft - 1, start);
            }

            // Negative statuses mark client-side failures: -1 for an empty reply, -3 for empty
            // text and -2 for decoding, parsing or handler exceptions.
            void OnResponse(PD finishedRequest, CD response)
            {
                if (response == null || response.Data == null)
                {
                    if (PRD.VN) Debug.LogWarning("Request to " + finishedRequest.Uri + " turned out empty.");
                    // For these failures, timing is reported only on the last attempt, so each
                    // request records one entry.
                    if (isLastAttempt) ReportTiming(endpoint, start, "FailedEmpty");
                    FFN.I(onAttemptFailed, -1, new HFN());
                    return;
                }
                var text = "";
                try
                {
                    text = response.ZY;
                }
                catch (Exception e)
                {
                    PRD.RN("Request to " + finishedRequest.Uri + " failed while decoding.", e);
                    if (isLastAttempt) ReportTiming(endpoint, start, "FailedDecoding");
                    FFN.I(onAttemptFailed, -2, new HFN());
                    return;
                }

                if (string.IsNullOrEmpty(text))
                {
                    Debug.LogWarning("Request to " + finishedRequest.Uri + " failed without a response");
                    if (isLastAttempt) ReportTiming(endpoint, start, "FailedNoResponse");
                    FFN.I(onAttemptFailed, -3, new HFN());
                    return;
                }

                IEnumerator waiting = null;
                try
                {
                    var parsed = ParseJson(text);
                    // StartCoroutine runs WaitForParse up to its first yield. An inline parse that
                    // is already done therefore runs OnParsed here, inside this try, and its
                    // exceptions count as a failed attempt.
                    waiting = StartWaiting(parsed, OnParsed);

                    #region Internal handlers

                    void OnParsed()
                    {
                        var succeeded = response.StatusCode == 200;
                        var result = parsed.I;
                        // Null here means the worker thread's parse threw.
                        if (result == null)
                        {
                            ReportTiming(endpoint, start, "FailedException" + attempt);
                            Debug.LogError("Request to " + finishedRequest.Uri + " failed while parsing the response.");
                            FFN.I(onAttemptFailed, -2, new HFN());
                            return;
                        }
                        if (PRD.VN)
                        {
                            var details = PRD.BN ? " Response: " + result.TV() : string.Empty;
                            if (succeeded) DID.YD($"Request to {finishedRequest.Uri} successful." + details);
                            else Debug.LogWarning("Response to " + finishedRequest.Uri + " failed with status " + response.StatusCode + "." + details);
                        }
                        if (succeeded)
                        {
                            ReportTiming(endpoint, start, "Success" + attempt);
                            FFN.I(onSuccess, result);
                        }
                        else
                        {
                            ReportTiming(endpoint, start, "Status" + response.StatusCode + "Try" + attempt);
                            // The update dialog replaces the failure callback: this returns
                            // without calling onFailure.
                            if (response.StatusCode == 410)
                            {
                                serverUrl = BuildBaseUrl(DefaultServerUrl);
                                var dialogs = QFN.FD<FZD>();
                                dialogs.PN(
                                    new IHD("dialog.update.title"),
                                    new IHD("dialog.update.message"),
                                    DialogImage.Warning,
                                    DialogType.Blocking,
                                    null,
                                    new[] { new FKD.QGD(new IHD("dialog.update.button"), OpenStore, ButtonColor.Z) });
                                return;
                            }

                            if (response.StatusCode == 449)
                            {
                                var target = result.UN("target").MD;
                                if (target != null)
                                {
                                    Debug.LogWarning("Forwarded to " + target);
                                    serverUrl = BuildBaseUrl(target);
                                    // The resend omits retries and startTime, so the redirected
                                    // request gets a fresh three-attempt budget and its own
                                    // timing.
                                    SendRequest(endpoint, authenticated, data, onSuccess, onFailure);
                                    return;
                                }
                            }

                            // Server error statuses go to onFailure directly and are not retried;
                            // a 449 without a target also ends here.
                            FFN.I(onFailure, response.StatusCode, result);
                        }
                    }

                    #endregion
                }
                catch (Exception e)
                {
                    // An exception here reports timing and fails the attempt.
                    if (waiting != null) StopCoroutine(waiting);
                    // If the coroutine has not run OnParsed yet, stopping it first means the
                    // attempt ends only through this path.
                    ReportTiming(endpoint, start, "FailedException" + attempt);
                    PRD.JN("Request to " + finishedRequest.Uri + " failed during handling " + (PRD.BN ? "\n" + data : string.Empty), e);
                    FFN.I(onAttemptFailed, -2, new HFN());
                }
            }

            #endregion
        }

        private static void OpenStore()
        {
            // Chooses the store page by runtime platform and opens it outside the app.
            var url = Platform.platform == RuntimePlatform.Android
                ? "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_NAME"
                : "https://itunes.apple.com/app/idYOUR_APP_ID?mt=8";
            DID.YD("Trying to download a new update");
            Platform.OpenURL(url);
        }

        /// <summary>
        /// The callback is created once and reused by every ping. On 449 the ping repeats against
        /// the new target, and keeps repeating as long as the server answers 449.
        /// </summary>
        public static void VN()
        {
            const string endpoint = "Ping";
            const int timeout = 20;
            if (pingCallback == null) pingCallback = new UNN(OnPingResponse);
            var request = BN(endpoint, timeout, pingCallback);
            if (PRD.VN) Debug.Log("Pinging server");
            request.XB();
        }

        private static void OnPingResponse(PD request, CD response)
        {
            // A null reply is dropped silently, with no retry.
            if (response == null) return;
            var status = response.StatusCode;
            if (PRD.VN) Debug.Log("Server ping response status: " + status);
            if (status != 449) return;
            try
            {
                var value = new HFN(response.ZY, -2, false, false);
                var target = value.UN("target").MD;
                if (target == null) return;
                serverUrl = BuildBaseUrl(target);
                VN();
            }
            catch (Exception e)
            {
                PRD.JN("Ping request redirection failed!", e);
            }
        }

        /// <summary>
        /// Reads serverUrl when called, so a redirect affects only requests built afterwards.
        /// Connect and total timeouts are set to the same value.
        /// </summary>
        public static PD BN(string endpoint, int timeoutSeconds, UNN callback)
        {
            var request = new PD(new Uri(serverUrl + endpoint), XD.DE, callback);
            request.ConnectTimeout = TimeSpan.FromSeconds(timeoutSeconds);
            request.Timeout = TimeSpan.FromSeconds(timeoutSeconds);
            request.UseAlternateSSL = true;
            request.RV("Content-Type", "application/json");
            request.RV("Accept-Encoding", "gzip");
            return request;
        }

        public sealed class VPD
        {
            public HFN I;
            public volatile bool Z;
        }

        /// <summary>
        /// Example: a 5000-character reply is parsed on a lowest-priority thread and the VPD
        /// returns unfinished; a 100-character one is parsed inline and returns finished, with any
        /// exception passed to the caller.
        /// </summary>
        private static VPD ParseJson(string json)
        {
            const int threadedThreshold = 4096;
            var result = new VPD();
            if (json.Length > threadedThreshold)
            {
                var thread = new System.Threading.Thread(Parse) { Priority = System.Threading.ThreadPriority.Lowest };
                thread.Start();
            }
            else
            {
                result.I = new HFN(json, -2, false, false);
                result.Z = true;
            }
            return result;

            #region Internal handlers

            void Parse()
            {
                try
                {
                    result.I = new HFN(json, -2, false, false);
                }
                catch (Exception)
                {
                    // Left null so the waiting side can see that parsing did not succeed.
                    result.I = null;
                }
                finally
                {
                    result.Z = true;
                }
            }

            #endregion
        }

        /// <summary>
        /// Returns the routine so a caller can stop it before it invokes onParsed.
        /// </summary>
        private IEnumerator StartWaiting(VPD parsed, Action onParsed)
        {
            var routine = WaitForParse(parsed, onParsed);
            StartCoroutine(routine);
            return routine;
        }

        private static URD CreateTournament(HFN data)
        {
            return new URD(data);
        }

        /// <summary>
        /// Polls once per frame, so onParsed runs on the main thread even when parsing happened on
        /// the worker.
        /// </summary>
        private static IEnumerator WaitForParse(VPD parsed, Action onParsed)
        {
            while (!parsed.Z) yield return null;
            onParsed();
        }

        private void OnConfigReady(GUD loaded)
        {
            config = loaded;
        }
    }
}
