// Stand-in of the Facebook SDK for Unity (Facebook.Unity): the SDK never becomes initialised, nobody is
// ever logged in, and login and dialogs answer with a cancelled result. Events are written to the console.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public static partial class FB
    {
        public static bool IsInitialized
        {
            get { return false; }
        }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        // There is no SDK to start: the init callback runs at once and finds nobody logged in.
        public static void Init(Action onInitComplete = null)
        {
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void ActivateApp()
        {
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string text = "[FB] app event " + logEvent;
            if (valueToSum.HasValue)
            {
                text += " " + valueToSum.Value;
            }
            if (parameters != null && parameters.Count > 0)
            {
                text += " {" + string.Join(", ", parameters.Select(pair => pair.Key + "=" + pair.Value)) + "}";
            }
            Console.WriteLine(text);
        }

        // There is no Facebook app to log in with: the login answers as cancelled.
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, Action<FacebookResult> callback = null)
        {
            if (callback != null)
            {
                callback(FacebookResult.CancelledResult());
            }
        }

        public static void LogOut()
        {
            AccessToken.CurrentAccessToken = null;
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", Action<FacebookResult> callback = null)
        {
            if (callback != null)
            {
                callback(FacebookResult.CancelledResult());
            }
        }
    }

    public partial class AccessToken
    {
        public AccessToken(string tokenString, string userId)
        {
            TokenString = tokenString;
            UserId = userId;
        }

        // Null while nobody is logged in, which in this stand-in is always.
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }

        public string UserId { get; private set; }
    }

    // The answer handed to login and dialog callbacks.
    public partial class FacebookResult
    {
        public FacebookResult(string error, bool cancelled, IDictionary<string, object> resultDictionary)
        {
            Error = error;
            Cancelled = cancelled;
            ResultDictionary = resultDictionary ?? new Dictionary<string, object>();
            RawResult = JsonText.Write(ResultDictionary);
        }

        public string Error { get; private set; }

        public bool Cancelled { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public AccessToken AccessToken
        {
            get { return AccessToken.CurrentAccessToken; }
        }

        internal static FacebookResult CancelledResult()
        {
            return new FacebookResult(null, true, new Dictionary<string, object> { { "cancelled", true } });
        }
    }

    public partial interface IFacebookCallbackHandler
    {
    }
}
