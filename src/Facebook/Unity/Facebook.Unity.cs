using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Facebook.Unity.Mobile;
using Facebook.Unity.Mobile.Android;
namespace Facebook.Unity
{
    /// <summary>
    /// Facebook platform.
    /// </summary>
    public enum FacebookUnityPlatform
    {
        /// <summary>
        /// Unknown platform.
        /// </summary>
        Unknown,
        /// <summary>
        /// Android platform.
        /// </summary>
        Android,
        /// <summary>
        /// iOS platform.
        /// </summary>
        IOS,
        /// <summary>
        /// Web GL platform.
        /// </summary>
        WebGL,
        /// <summary>
        /// Web player platform.
        /// </summary>
        WebPlayer,
    }
    /// <summary>
    /// OG action type.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// Send action type.
        /// </summary>
        SEND,
        /// <summary>
        /// Ask for specific type of action.
        /// </summary>
        ASKFOR,
        /// <summary>
        /// Turn action type.
        /// </summary>
        TURN,
    }
    /// <summary>
    /// Optional modes used to specify the behavior of the Share dialog.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Native if it's available or webview.
        /// </summary>
        AUTOMATIC,
        /// <summary>
        /// Native dialog.
        /// </summary>
        NATIVE,
        /// <summary>
        /// Web dialog.
        /// </summary>
        WEB,
        /// <summary>
        /// Best used if Facebook will trigger a feed prompt and you only wish to post photos from the user stream. Web/iOS.
        /// </summary>
        FEED,
    }
    /// <summary>
    /// An HTTP method.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// The three verbs take implicit values 0, 1 and 2. Inserting or reordering members changes
        /// the number behind any stored or serialized value.
        /// </summary>
        GET,
        POST,
        DELETE
    }
    /// <summary>
    /// Facebook delegate.
    /// </summary>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    /// <summary>
    /// Init delegate.
    /// </summary>
    public delegate void InitDelegate();
    /// <summary>
    /// Hide unity delegate.
    /// </summary>
    public delegate void HideUnityDelegate(bool isUnityShown);
    /// <summary>
    /// General result for all methods on the FB class. See the specific Facebook.Unity.I*Result
    /// inheritors for more specific details about the returned results.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets any error that has occurred. This value is unlocalized and should not be shown to end users.
        /// </summary>
        /// <value>The error.</value>
        string Error { get; }
        /// <summary>
        /// Gets a dictionary of the response data.
        /// </summary>
        IDictionary<string, object> ResultDictionary { get; }
        /// <summary>
        /// Gets the raw, JSON, result. Useful for debugging.
        /// </summary>
        /// <value>The raw result.</value>
        string RawResult { get; }
        /// <summary>
        /// Gets a value indicating whether a user cancelled the dialog. Useful for debugging.
        /// </summary>
        /// <value><c>true</c> if cancelled; otherwise, <c>false</c>.</value>
        bool Cancelled { get; }
    }

    /// <summary>
    /// Contains the partial AccessToken received when the access token has been refreshed
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Contains information about a deeplink.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the deeplink url.
        /// </summary>
        /// <value>The url.</value>
        string Url { get; }
        /// <summary>
        /// Gets the target url.
        /// </summary>
        /// <value>The target url.</value>
        string TargetUrl { get; }
        /// <summary>
        /// Gets the ref.
        /// </summary>
        /// <value>The ref.</value>
        string Ref { get; }
        /// <summary>
        /// Gets the extras.
        /// </summary>
        /// <value>The extras.</value>
        IDictionary<string, object> Extras { get; }
    }

    /// <summary>
    /// Result for app request method.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request id.
        /// </summary>
        /// <value>The request id.</value>
        string RequestID { get; }
        /// <summary>
        /// Gets the user ids for the recipients of the requests.
        /// </summary>
        /// <value>The to.</value>
        IEnumerable<string> To { get; }
    }

    /// <summary>
    /// Graph result.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets any results as a list.
        /// </summary>
        /// <value>The result list.</value>
        IList<object> ResultList { get; }

        /// <summary>
        /// Gets any returned texture. Will be null for any results that aren't from profile picture calls.
        /// </summary>
        /// <value>The texture.</value>
        Texture2D Texture { get; }
    }

    /// <summary>
    /// Result for group create method.
    /// </summary>
    public interface IGroupCreateResult : IResult
    {
        /// <summary>
        /// Gets the id of the created group.
        /// </summary>
        /// <value>The group id.</value>
        string GroupId { get; }
    }

    /// <summary>
    /// Internal, so visible only within this assembly. Code outside sees these results only through
    /// IResult and its public inheritors.
    /// </summary>
    internal interface IInternalResult : IResult
    {
        /// <summary>
        /// Gets the callback id.
        /// </summary>
        /// <value>The callback id.</value>
        string CallbackId { get; }
    }

    /// <summary>
    /// Result for login method.
    /// </summary>
    public interface ILoginResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>The access token.</value>
        AccessToken AccessToken { get; }
    }

    /// <summary>
    /// Result for share method.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post id.
        /// </summary>
        /// <value>The post id.</value>
        string PostId { get; }
    }

    /// <summary>
    /// Names for the predefined events. Each field has a matching method on IAppEventLogger, such
    /// as Purchased and LogPurchased.
    /// </summary>
    public static class AppEventName
    {
        /// <summary>
        /// These are mutable static fields, not constants. Each value is read when an event is
        /// logged, so a reassignment affects every later log call.
        /// </summary>
        public static string AchievedLevel = "fb_mobile_level_achieved";
        public static string ActivatedApp = "fb_mobile_activate_app";
        public static string AddedPaymentInfo = "fb_mobile_add_payment_info";
        public static string AddedToCart = "fb_mobile_add_to_cart";
        public static string AddedToWishlist = "fb_mobile_add_to_wishlist";
        public static string CompletedRegistration = "fb_mobile_complete_registration";
        public static string CompletedTutorial = "fb_mobile_tutorial_completion";
        public static string InitiatedCheckout = "fb_mobile_initiated_checkout";
        public static string Purchased = "fb_mobile_purchase";
        public static string Rated = "fb_mobile_rate";
        public static string Searched = "fb_mobile_search";
        public static string SpentCredits = "fb_mobile_spent_credits";
        public static string UnlockedAchievement = "fb_mobile_achievement_unlocked";
        public static string ViewedContent = "fb_mobile_content_view";
    };

    /// <summary>
    /// Parameter keys for the predefined events, matching the named arguments of IAppEventLogger,
    /// for example Currency and NumItems.
    /// </summary>
    public static class AppEventParameterName
    {
        /// <summary>
        /// Like the event names, these are static fields read at use time, not constants folded in
        /// at compile time.
        /// </summary>
        public static string ContentID = "fb_content_id";
        public static string ContentType = "fb_content_type";
        public static string Currency = "fb_currency";
        public static string Description = "fb_description";
        public static string Level = "fb_level";
        public static string MaxRatingValue = "fb_max_rating_value";
        public static string NumItems = "fb_num_items";
        public static string PaymentInfoAvailable = "fb_payment_info_available";
        public static string RegistrationMethod = "fb_registration_method";
        public static string SearchString = "fb_search_string";
        public static string Success = "fb_success";
    }
}

namespace Facebook.Unity.Mobile.Android
{
	/// <summary>
	/// Internal interface over a Java class, so Android static calls go through an interface rather
	/// than a concrete type.
	/// </summary>
	internal interface IAndroidJavaClass
	{
		/// <summary>
		/// The generic overload takes no arguments. A static Java method that needs arguments and
		/// returns a value therefore cannot be called through this interface.
		/// </summary>
		T CallStatic<T>(string methodName);


		/// <summary>
		/// With no extra arguments, args arrives as an empty array rather than null.
		/// </summary>
		void CallStatic(string methodName, params object[] args);

	}
}

namespace Facebook.Unity.Mobile
{
    /// <summary>
    /// Adds the mobile-only completions to IFacebookCallbackHandler; each one receives a single
    /// string message.
    /// </summary>
    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(string message);

        void OnFetchDeferredAppLinkComplete(string message);

        void OnRefreshCurrentAccessTokenComplete(string message);
    }
}
