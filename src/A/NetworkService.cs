/*
 * Talks to the game server over HTTP. Each public request method builds a JSON body of ONN values,
 * passes it to SendRequest, and turns the JSON reply into results for the caller's callbacks.
 * SendRequest builds the POST via DN against the static serverAddress and adds the saved device id
 * and auth token for authenticated calls. It retries transport and parse failures with growing
 * timeouts, and large replies are parsed on a background thread that a coroutine polls.
 * Credentials come from PlayerPrefs or from JV registration, which must succeed before any
 * authenticated call is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class NetworkService : MonoBehaviour
    {
        private const string DefaultServerUrl = "https://api.roperunner.example/";

        /// <summary>
        /// Replies longer than this many characters are parsed on a separate low-priority thread in
        /// ParseResponse; shorter ones are parsed inline on the calling thread.
        /// </summary>
        private const int MinimumSizeForParsingOnSeparateThread = 4096;

        /// <summary>
        /// Per-attempt timeouts in seconds: the first try uses the first value and each retry the
        /// next, so the length of the list sets the number of attempts, three here.
        /// </summary>
        private static readonly int[] DefaultTimeout = {7, 12, 21};

        /// <summary>
        /// Shared by every instance and replaced by ZN with server-supplied values; SendRequest
        /// reads it on each attempt.
        /// </summary>
        private static List<int> timeouts = new List<int>(DefaultTimeout);

        /// <summary>
        /// Base URL for every request; 449 redirects point it at another host, while registration,
        /// new sessions and status 410 reset it to the default.
        /// </summary>
        private static string serverAddress = GetServerAddress(DefaultServerUrl);

        /// <summary>
        /// Raised after a successful registration, once credentials are saved and the registration
        /// callback has run.
        /// </summary>
        public event Action LV;

        private QXV config;
        private KCV tournamentService;

        /// <summary>
        /// True once a device id is known, from PlayerPrefs or from registration; authenticated
        /// requests are refused while it is false.
        /// </summary>
        public bool ZV
        {
            get { return !string.IsNullOrEmpty(deviceId); }
        }

        public string GV
        {
            get { return deviceId; }
        }

        private string deviceId;
        private string authToken;

        /// <summary>
        /// Cached tournament lists, each with the UtcNow tick count at which it was fetched; a null
        /// list means no cache, and OnTournamentsChanged clears both.
        /// </summary>
        private List<YMV> friendlyTournaments;
        private List<YMV> globalTournaments;
        private double friendlyTournamentsTime;
        private double globalTournamentsTime;

        /// <summary>
        /// Appends the client path to a base URL, adding a slash only when the base lacks one, so
        /// "host" and "host/" both give "host/client/v11a/Android/".
        /// </summary>
        private static string GetServerAddress(string a)
        {
            const string platformPath = "/Android/";

            var delimiter = a.EndsWith("/") ? string.Empty : "/";

            return a + delimiter + "client/v11a" + platformPath;
        }

        [UsedImplicitly]
        private void Awake()
        {
            // Installs the certificate check before any request can be sent, so it applies to
            // every later request.
            HV.DefaultCertificateVerifyer = new RestKitUglyHackHax();

            LoadCredentials();

            // Hands GNN callbacks that store the QXV and KCV dependencies; the KCV callback also
            // subscribes so that any tournament change drops the cached lists.
            GNN.FV<NetworkService>(
                this, new CNN[]
                {
                    CNN.FV<QXV>(a => config = a),
                    CNN.AV<KCV>(
                        a =>
                        {
                            tournamentService = a;
                            tournamentService.BN += OnTournamentsChanged;
                        })
                });

            HV.MaxConnectionIdleTime = TimeSpan.FromSeconds(300);
        }

        private void ClearTournamentCache()
        {
            friendlyTournaments = null;
            globalTournaments = null;
        }

        /// <summary>
        /// Rereads the device id and auth token from PlayerPrefs, picking up values written there
        /// since Awake.
        /// </summary>
        public void TV()
        {
            LoadCredentials();
        }

        private void LoadCredentials()
        {
            // Missing keys read as empty strings, which leaves ZV false until registration.
            deviceId = PlayerPrefs.GetString("DeviceId");
            authToken = PlayerPrefs.GetString("AuthToken");

            if (HMV.AN)
            {
                Debug.Log("Device id: " + deviceId);
            }
        }

        private void SaveCredentials()
        {
            PlayerPrefs.SetString("DeviceId", deviceId);
            PlayerPrefs.SetString("AuthToken", authToken);
        }

        /// <summary>
        /// Registers the device with an unauthenticated request and stores the id and token it
        /// returns. On success it applies the returned config, passes name, player id, progress and
        /// server time to a, and then raises LV. On failure b gets the error code.
        /// </summary>
        public void JV(Action<string, string, ONN, long> a, Action<int> b)
        {
            // Registration always goes to the default host, discarding any earlier redirect.
            serverAddress = GetServerAddress(DefaultServerUrl);

            var requestData = new ONN();
            requestData.RN("deviceIdentifier", SystemInfo.deviceUniqueIdentifier);
            requestData.RN("deviceModel", SystemInfo.deviceModel);
            requestData.RN("deviceOS", SystemInfo.operatingSystem);

            SendRequest("RegisterDevice", false, requestData, qa =>
            {
                deviceId = qa.DN("deviceId").OV;
                authToken = qa.DN("authToken").OV;

                // A reply without a device id throws instead of calling either callback, so
                // nothing is saved.
                if (!ZV)
                {
                    throw new Exception("Missing device id from registration response!");
                }

                // Saved before config and callbacks run, so later requests can authenticate even
                // if those steps throw.
                SaveCredentials();

                config.YV(qa.DN("config"), false);

                GVN.I(a, qa.DN("playerName").OV, qa.DN("playerId").OV, qa.DN("progress"), GetServerTime(qa));

                GVN.I(LV);
            }, (ra, sa) => GVN.I(b, ra));
        }

        private static long GetServerTime(ONN envelope)
        {
            return envelope.DN("serverTimeSeconds")
                .DV;
        }

        /// <summary>
        /// Sends a purchase for server validation. d gets the result string, with a missing result
        /// turned into an empty string, and e gets status and body on failure.
        /// </summary>
        public void VN(string a, string b, string c, Action<string> d, Action<int, ONN> e)
        {
            var requestData = new ONN();
            requestData.RN("transactionId", a);
            requestData.RN("receipt", b);
            requestData.RN("payload", c);

            SendRequest("ValidatePurchase", true, requestData, sa => d(sa.DN("result").OV ?? string.Empty), e);
        }

        /// <summary>
        /// Fetches the leaderboard and ranks entries by their order in the reply, the first being
        /// rank 1. A reply without entries counts as a failure and calls b.
        /// </summary>
        public void NN(Action<List<ZXV>> a, Action b)
        {
            SendRequest("GetLeaderboard", true, new ONN(), qa =>
            {
                var entriesJson = qa.DN("entries");

                if (!entriesJson.YN)
                {
                    UnityEngine.Debug.LogWarning("Got leaderboard response without entries");
                    b();
                    return;
                }

                var currentRank = 0;
                var leaderboardEntries =
                    entriesJson.HV.ConvertAll(
                        eachEntryJson =>
                        {
                            currentRank++;
                            return new ZXV(currentRank, eachEntryJson);
                        });

                a(leaderboardEntries);
            }, (ra, sa) => b());
        }

        /// <summary>
        /// Returns friendly tournaments from the cache while it is under 10 seconds old, unless c
        /// forces a fresh request. A successful fetch refreshes the cache and its time stamp.
        /// Example: 10 s is 100,000,000 ticks, so a list fetched 9.9 s ago is reused.
        /// </summary>
        public void FN(Action<List<YMV>> a, Action b, bool c)
        {
            const double CacheValidityDurationInS = 10;

            var currentTime = DateTime.UtcNow.Ticks;

            if (!c)
            {
                if (friendlyTournaments != null && currentTime - friendlyTournamentsTime < CacheValidityDurationInS * TimeSpan.TicksPerSecond)
                {
                    if (HMV.AN)
                    {
                        Debug.Log("Got FriendlyTournaments from the cache");
                    }

                    GVN.I(a, friendlyTournaments);

                    return;
                }
            }

            SendRequest("GetFriendlyTournaments", true, new ONN(), qa =>
            {
                var tournaments = IN(qa);

                // A failed or missing list leaves the old cache untouched.
                if (tournaments == null)
                {
                    GVN.I(b);
                    return;
                }

                friendlyTournaments = tournaments;
                friendlyTournamentsTime = DateTime.UtcNow.Ticks;

                GVN.I(a, tournaments);
            }, (qa, ra) => GVN.I(b));
        }

        /// <summary>
        /// Same flow as FN, using global tournaments and their own cache and time stamp.
        /// </summary>
        public void AN(Action<List<YMV>> a, Action b, bool c)
        {
            const double CacheValidityDurationInS = 10;

            var currentTime = DateTime.UtcNow.Ticks;

            if (!c)
            {
                if (globalTournaments != null && currentTime - globalTournamentsTime < CacheValidityDurationInS * TimeSpan.TicksPerSecond)
                {
                    if (HMV.AN)
                    {
                        Debug.Log("Got GlobalTournaments from the cache");
                    }

                    GVN.I(a, globalTournaments);

                    return;
                }
            }

            SendRequest("GetGlobalTournaments", true, new ONN(), qa =>
            {
                var tournaments = IN(qa);

                if (tournaments == null)
                {
                    GVN.I(b);
                    return;
                }

                globalTournaments = tournaments;
                globalTournamentsTime = DateTime.UtcNow.Ticks;

                GVN.I(a, tournaments);
            }, (qa, ra) => GVN.I(b));
        }

        /// <summary>
        /// Hands the whole reply to the tournament service first, even when it has no tournaments,
        /// then converts each entry of the tournaments array with CreateTournament. Returns null if
        /// the array is missing or any entry fails to convert, so callers treat a partial list as
        /// no list.
        /// </summary>
        public List<YMV> IN(ONN response)
        {
            tournamentService.YI(response);

            var tournamentsJson = response.DN("tournaments");

            if (!tournamentsJson.YN)
            {
                UnityEngine.Debug.LogWarning("Got response without tournaments");
                return null;
            }

            try
            {
                return tournamentsJson.HV.ConvertAll<YMV>(CreateTournament);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(new Exception("Exception parsing tournaments", e));
                return null;
            }
        }

        /// <summary>
        /// Reports a progress conflict to the server without waiting for an answer; the client
        /// operation is included only when c is not null.
        /// </summary>
        public void YN(string a, int b, ONN c, ONN d)
        {
            var eventProperties = new ONN();

            eventProperties.RN("id", a);
            eventProperties.RN("clientHash", b);

            if (c != null)
            {
                eventProperties.RN("clientOperation", c);
            }

            eventProperties.RN("clientProgress", d);

            SendRequest("ConflictDetails", true, eventProperties, null);
        }

        /// <summary>
        /// Fetches saved progress, sending the hash of the current config; a new session (a true)
        /// first resets the host to the default. On success the reply's config is applied before b
        /// gets version, progress and server time.
        /// </summary>
        public void PN(bool a, Action<int, ONN, long> b, Action<int> c)
        {
            if (a)
            {
                serverAddress = GetServerAddress(DefaultServerUrl);
            }
            
            var requestData = new ONN();
            requestData.RN("configHash", config.AV());
            requestData.RN("newSession", a);

            SendRequest("GetProgress", true, requestData, qa =>
            {
                long serverTime = GetServerTime(qa);

                config.YV(qa.DN("config"), false);

                GVN.I(b, (int)qa.DN("version")
                    .DV, qa.DN("progress"), serverTime);
            }, (qa, ra) => GVN.I(c, qa));
        }

        /// <summary>
        /// Sends queued operations on top of base version a with hash b. On success and on failure
        /// alike the reply's config is applied before the callback, so a rejected update still
        /// refreshes config. newSession is sent only when d is true, and the login data only when e
        /// is given.
        /// </summary>
        public void EN(long a, int b, IEnumerable<ONN> c, bool d, PTV e, Action<ONN> f, Action<int, ONN> h)
        {
            if (d)
            {
                serverAddress = GetServerAddress(DefaultServerUrl);
            }
            
            var requestData = new ONN();
            requestData.RN("baseVersion", a);
            requestData.RN("baseHash", b);
            requestData.RN("configHash", config.AV());
            requestData.RN("operations", new ONN(c));

            if (d)
            {
                requestData.RN("newSession", true);
            }

            if (e != null)
            {
                requestData.RN("googlePlayLogin", e.VV());
            }

            SendRequest("UpdateProgress", true, requestData, qa =>
            {
                config.YV(qa.DN("config"), false);

                GVN.I(f, qa);
            }, (qa, ra) =>
            {
                config.YV(ra.DN("config"), false);

                GVN.I(h, qa, ra);
            });
        }

        /// <summary>
        /// Logs in with Facebook credentials. c gets the full name and the friends converted to
        /// FacebookUser, and d is called on any failure.
        /// </summary>
        public void RN(string a, string b, Action<string, List<FacebookUser>> c, Action d)
        {
            var requestData = new ONN();
            requestData.RN("id", a);
            requestData.RN("authToken", b);
            
            SendRequest("FacebookLogin", true, requestData, e =>
            {
                var fullName = e.DN("fullName").OV;

                Converter<ONN, FacebookUser> convertToFacebookUser = fa => new FacebookUser(fa);

                c(fullName, e.DN("friends").HV.ConvertAll(convertToFacebookUser));
            }, (e, fa) => d());
        }

        /// <summary>
        /// Registers a push token and language; the reply is ignored.
        /// </summary>
        public void HN(string a, string b)
        {
            var requestData = new ONN();
            requestData.RN("token", a);
            requestData.RN("language", b);

            SendRequest("SetPushData", true, requestData, null);
        }

        /// <summary>
        /// Uploads a batch of events as one array under "events"; b runs on success, and c gets the
        /// error code on failure.
        /// </summary>
        public void QN(List<ONN> a, Action b, Action<int> c)
        {
            var requestData = new ONN();

            var eventArray = new ONN(ONN.Type.FV);
            eventArray.HV.AddRange(a);
            requestData.RN("events", eventArray);

            SendRequest("LogEvents", true, requestData, qa => GVN.I(b), (qa, ra) => GVN.I(c, qa));
        }

        /// <summary>
        /// Reports the time elapsed since b, measured on the same clock SendRequest uses for its
        /// start time, under the given outcome label.
        /// </summary>
        private void ReportTiming(string a, double b, string c)
        {
            var now = AFN.PV.EV;
            var diff = now - b;
            DTV.KV(TimingCategory.Networking, diff, a, c);
        }

        /// <summary>
        /// Sends one attempt and, on failure, calls itself for the next. f is the number of retries
        /// left, with a negative value meaning start fresh, and g is the start time kept across
        /// retries, where zero or less means now. e gets -1 for an empty reply, -2 for an
        /// undecodable or unparsable body, -3 for an empty body, -4 for an exception while
        /// handling, or the HTTP status for non-200 replies, which are never retried.
        /// </summary>
        private void SendRequest(string a, bool b, ONN c, Action<ONN> d = null,
            Action<int, ONN> e = null, int f = -1, double g = 0)
        {
            double startTime;

            if (g <= 0)
            {
                startTime = AFN.PV.EV;
            }
            else
            {
                startTime = g;
            }

            var timeoutCount = timeouts.Count - 1;

            int triesLeft;

            if (f < 0)
            {
                triesLeft = timeoutCount;
            }
            else
            {
                triesLeft = f;
            }

            var isLastTry = triesLeft == 0;

            // With the default three timeouts, a fresh call has triesLeft 2 and retryCount 0 (7
            // s). The retries have triesLeft 1 and 0 and retryCount 1 and 2 (12 s, then 21 s), and
            // the last one reports to e.
            var retryCount = UnityEngine.Mathf.Clamp(timeoutCount - triesLeft, 0, timeoutCount);

            // Retries pass the original start time along, so reported timings cover all attempts.
            Action<int, ONN> onFailure = delegate(int lf, ONN mf)
            {
                if (triesLeft <= 0)
                {
                    GVN.I(e, lf, mf);
                }
                else
                {
                    SendRequest(a, b, c, d, e, triesLeft - 1, startTime);
                }
            };

            var request = DN(a, timeouts[retryCount], (sentRequest, response) =>
            {
                string responseString;
                IEnumerator enumerator = null;
                var handled = false;

                if (response == null || response.Data == null)
                {
                    if (HMV.AN)
                    {
                        Debug.LogWarning("Request to " + sentRequest.Uri + " turned out empty.");
                    }

                    // Failure timing is reported only on the last attempt, so a retried request
                    // reports once.
                    if (isLastTry)
                    {
                        ReportTiming(a, startTime, "FailedEmpty");
                    }

                    GVN.I(onFailure, -1, new ONN());

                    return;
                }

                try
                {
                    responseString = response.XP;
                }
                catch (Exception e2)
                {
                    Debug.LogException(new Exception(
                        "Request to " + sentRequest.Uri + " failed while decoding.",
                        e2));

                    if (isLastTry)
                    {
                        ReportTiming(a, startTime, "FailedDecoding");
                    }

                    GVN.I(onFailure, -2, new ONN());

                    return;
                }

                if (string.IsNullOrEmpty(responseString))
                {
                    Debug.LogWarning("Request to " + sentRequest.Uri + " failed without a response");

                    if (isLastTry)
                    {
                        ReportTiming(a, startTime, "FailedNoResponse");
                    }

                    GVN.I(onFailure, -3, new ONN());

                    return;
                }

                // For a short body, parsing and the coroutine's first step run synchronously here,
                // so exceptions from parsing or from the handlers land in the catch below.
                try
                {
                    var responseDump = ParseResponse(responseString);
                    enumerator = WaitForResponse(responseDump,
                        delegate
                        {
                            // Marks the reply as handled, so an exception thrown later, including
                            // from the caller's callbacks, is logged but not retried.
                            handled = true;
                            // A null result means the background parse failed.
                            if (responseDump.I == null)
                            {
                                ReportTiming(a, startTime, "FailedException" + retryCount);
                                GVN.I(onFailure, -2, new ONN());
                                return;
                            }

                            var responseStatus = response.StatusCode;
                            var responseJson = responseDump.I;
                            var status = (responseStatus == 200);

                            if (HMV.AN)
                            {
                                var responseDetails = HMV.IN
                                    ? " Response: " + responseJson.RF()
                                    : string.Empty;

                                if (status)
                                {
                                    HMV.MN("Request to " + sentRequest.Uri + " successful." + responseDetails);
                                }
                                else
                                {
                                    Debug.LogWarning("Response to " + sentRequest.Uri + " failed with status " +
                                                     response.StatusCode + "." + responseDetails);
                                }
                            }

                            if (status)
                            {
                                ReportTiming(a, startTime, "Success" + retryCount);
                                GVN.I(d, responseJson);
                            }
                            else
                            {
                                ReportTiming(a, startTime, "Status" + response.StatusCode + "Try" + retryCount);

                                // Status 410 resets the host and shows an update dialog whose
                                // button opens the store page; neither callback is called.
                                if (response.StatusCode == 410)
                                {
                                    serverAddress = GetServerAddress(DefaultServerUrl);

                                    GNN.BV<ELV>()
                                        .BF("UpdateAvailable", new PZV("dialog.update.title"),
                                            new PZV("dialog.update.message"), DialogImage.Z, DialogType.Y, null,
                                            new[]
                                            {
                                                new QUV.HUV(new PZV("dialog.update.button"),
                                                    delegate
                                                    {
                                                        var storeUrL = (Application.platform == RuntimePlatform.Android)
                                                            ? "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID"
                                                            : "https://itunes.apple.com/app/idYOUR_APP_ID?mt=8";

                                                        HMV.MN("Trying to download a new update");
                                                        Application.OpenURL(storeUrL);
                                                    }, ButtonColor.Z)
                                            });
                                    return;
                                }

                                // Status 449 with a target moves serverAddress and restarts the
                                // request with a full set of tries and a new start time; without a
                                // target it falls through to e.
                                if (response.StatusCode == 449)
                                {
                                    var target = responseJson.DN("target").OV;

                                    if (target != null)
                                    {
                                        Debug.LogWarning("Forwarded to " + target);
                                        serverAddress = GetServerAddress(target);
                                        SendRequest(a, b, c, d, e, -1, 0.0);
                                        return;
                                    }
                                }

                                GVN.I(e, response.StatusCode, responseJson);
                            }
                        });
                }
                catch (Exception e3)
                {
                    if (enumerator != null)
                    {
                        StopCoroutine(enumerator);
                    }

                    ReportTiming(a, startTime, "FailedException" + retryCount);

                    Debug.LogException(new Exception(
                        "Request to " + sentRequest.Uri + " failed during handling " +
                        (HMV.IN ? "\n" + c : string.Empty), e3));

                    // Only an unhandled reply is retried, so a handler that already reported does
                    // not run twice.
                    if (!handled)
                    {
                        GVN.I(onFailure, -4, new ONN());
                    }
                }
            });

            // The body is set before the registration check, but an unregistered authenticated
            // request is then dropped without calling either callback.
            request.RawData = System.Text.Encoding.UTF8.GetBytes(c.ToString());

            if (b)
            {
                if (!ZV)
                {
                    Debug.LogError("Trying to make a request without registration: " + a +
                                   (HMV.IN ? " " + c : string.Empty));
                    return;
                }

                request.XF("X-Device-ID", deviceId);
                request.XF("X-Auth-Token", authToken);
            }

            var args = new object[] {"Sending request ", a, " (", retryCount, ")", HMV.IN ? " " + c : string.Empty};
            HMV.MN(string.Concat(args));
            request.RA();
        }

        /// <summary>
        /// Pings the server with a 20 second timeout. ServerRedirection follows 449 replies by
        /// moving serverAddress and pinging again, for as long as the server keeps redirecting.
        /// </summary>
        public static void LN()
        {
            var timeout = 20;
            var controller = DN("Ping", timeout, ServerRedirection);

            if (HMV.AN)
            {
                Debug.Log("Pinging server");
            }

            controller.RA();
        }

        /// <summary>
        /// Builds a POST to serverAddress plus the endpoint name, uses b seconds for both the
        /// connect and the total timeout, and asks for gzip.
        /// </summary>
        public static ZV DN(string a, int b, HAN c)
        {
            var request = new ZV(new Uri(serverAddress + a), QV.POST, c)
            {
                ConnectTimeout = TimeSpan.FromSeconds(b),
                Timeout = TimeSpan.FromSeconds(b),
                UseAlternateSSL = true
            };

            request.XF("Content-Type", "application/json");
            request.XF("Accept-Encoding", "gzip");

            return request;
        }

        private static ResponseDump ParseResponse(string a)
        {
            var result = new ResponseDump();

            if (a.Length > MinimumSizeForParsingOnSeparateThread)
            {
                var parseThread = new Thread(
                    delegate()
                    {
                        try
                        {
                            result.I = new ONN(a, -2, false, false);
                        }
                        catch (Exception e)
                        {
                            Debug.LogException(e);
                        }

                        result.Z = true;
                    })
                {
                    Priority = System.Threading.ThreadPriority.Lowest
                };

                parseThread.Start();
            }
            else
            {
                result.I = new ONN(a, -2, false, false);

                result.Z = true;
            }

            return result;
        }

        /// <summary>
        /// Starts the polling coroutine and returns it so that the caller can stop it.
        /// </summary>
        private IEnumerator WaitForResponse(ResponseDump a, Action b)
        {
            var coroutine = WaitUntilParsed(a, b);
            StartCoroutine(coroutine);
            return coroutine;
        }

        /// <summary>
        /// Checks Z once per frame and runs b on the frame it becomes true.
        /// </summary>
        private static IEnumerator WaitUntilParsed(ResponseDump a, Action b)
        {
            while (!a.Z)
            {
                yield return null;
            }

            b();
        }

        /// <summary>
        /// Replaces the shared timeout list from server data. An empty list or a first timeout
        /// under 5 seconds falls back to the defaults. Example: a list of [3, 10] is rejected,
        /// while [5] gives a single 5 s attempt.
        /// </summary>
        public static void ZN(ONN a)
        {
            NFN.I<int>(a, timeouts, ParseTimeout);

            if (timeouts.Count == 0 || timeouts[0] < 5)
            {
                Debug.LogError("Received invalid timeout data from the server. Using defaults.");
                timeouts = new List<int>(DefaultTimeout);
            }
        }

        private static YMV CreateTournament(ONN a)
        {
            return new YMV(a);
        }

        /// <summary>
        /// Handles the ping reply. It ignores a missing reply and any status but 449; otherwise it
        /// parses the body and, if that names a target, switches serverAddress to it and pings
        /// again. Parse errors are logged.
        /// </summary>
        private static void ServerRedirection(ZV a, CV b)
        {
            if (b == null)
            {
                return;
            }

            if (HMV.AN)
            {
                Debug.Log("Server ping response status: " + b.StatusCode);
            }

            if (b.StatusCode != 449)
            {
                return;
            }

            try
            {
                var redirecteeJson = new ONN(b.XP, -2, false, false);
                var redirecteeAddress = redirecteeJson.DN("target").OV;

                if (redirecteeAddress != null)
                {
                    serverAddress = GetServerAddress(redirecteeAddress);
                    LN();
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(new Exception("Ping request redirection failed!", e));
            }
        }

        private static int ParseTimeout(ONN a)
        {
            return (int) a.DV;
        }

        /// <summary>
        /// The flag is ignored; any change clears both tournament caches.
        /// </summary>
        private void OnTournamentsChanged(bool a)
        {
            ClearTournamentCache();
        }

        public sealed class ResponseDump
        {
            public ONN I;
            public bool Z;
        }
    }
}
