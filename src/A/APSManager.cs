/*
 * Sends game events to analytics services: the Facebook app-event SDK, Adjust, Fabric Answers and
 * the injected _apsIntergration object. Initialize registers the user once and subscribes to
 * world-manager and progress-manager events, so battle results and currency changes are reported
 * without any call from game code. Game code calls the other public methods directly. Facebook
 * events are sent only while FB.IsInitialized is true; calls made before that point send nothing
 * to Facebook. OnBattleStart and OnBattleComplete share _battleStartTime, so a battle's duration
 * is meaningful only when start is called before complete.
 */
using System;
using System.Collections.Generic;
using com.adjust.sdk;
using Facebook.Unity;

namespace A
{
    public sealed class APSManager : Service
    {
        private const string PlayerEventToken = "YOUR_ADJUST_EVENT_TOKEN_1";
        private const string PurchaseEventToken = "YOUR_ADJUST_EVENT_TOKEN_2";
        private const string TutorialCompletedEventToken = "YOUR_ADJUST_EVENT_TOKEN_3";

        [SXF] private OWA _worldManager;
        [SXF] private XOF _apsIntergration;
        [SXF(InitializationOptional = true)] private ALA _progressManager;

        /// <summary>
        /// Set by OnBattleStart and subtracted in OnBattleComplete. It holds only the most recent
        /// start, so overlapping battles share one start time.
        /// </summary>
        private double _battleStartTime;

        protected override void Initialize()
        {
            // This first call registers a world that is already loaded. The XA subscription below
            // repeats the registration each time the world manager raises that event.
            CreateAPSUser();
            _worldManager.XA += CreateAPSUser;
            _progressManager.TL += OnBattleResult;
            _progressManager.UL += OnSpentCurrency;

            base.Initialize();
        }

        /// <summary>
        /// The outcome goes to the integration whether or not it succeeded; the Facebook
        /// CompletedRegistration event is logged only on success with an initialized SDK.
        /// </summary>
        public void RegisteredSuccessfully(bool success, string uid) {
            _apsIntergration.YCJ(success);
            if (success && FB.IsInitialized)
            {
                var eventParameters = new Dictionary<string, object>();
                eventParameters["fb_registration_method"] = "facebook";
                FB.LogAppEvent(AppEventName.CompletedRegistration, parameters: eventParameters);
            }
        }

        private void CreateAPSUser()
        {
            // Before LA exists there is nothing to register, so the call returns. A later call
            // through the XA subscription registers the user once LA is set.
            if (_worldManager.LA == null)
            {
                return;
            }
            _apsIntergration.ARJ(_worldManager.LA.I);
            _apsIntergration.TBA = _worldManager.LA.GoogleAnalyticsVerbose;
        }

        public void SendUpgradeAppPrompt()
        {
            _apsIntergration.FRJ();
        }

        public void SendlocationToTroubleshooting(string cassNewLocation)
        {
            _apsIntergration.IRJ(cassNewLocation);
        }

        /// <summary>
        /// Reports the result's XA value as fb_level in an AchievedLevel event; nothing is sent if
        /// the SDK is not initialized.
        /// </summary>
        private void OnBattleResult(AEI obj)
        {
            if (FB.IsInitialized)
            {
                var eventParameters = new Dictionary<string, object> {["fb_level"] = obj.XA};
                FB.LogAppEvent(AppEventName.AchievedLevel, parameters: eventParameters);
            }
        }

        /// <summary>
        /// Static, so it needs no service instance; the player id is attached as an Adjust callback
        /// parameter.
        /// </summary>
        public static void SendPlayerEvent(string playerId)
        {
            var adjustEvent = new AdjustEvent(PlayerEventToken);
            adjustEvent.addCallbackParameter("player_id", playerId);
            Adjust.trackEvent(adjustEvent);
        }

        public void OnBattleStart(string battleName, bool isPvp)
        {
	        // Stores the clock value from XLF.HA.YA; OnBattleComplete subtracts it to get the
	        // duration.
	        _battleStartTime = XLF.HA.YA;

            // The PVP flag is sent as the string "true" or "false", not as a bool.
            global::Fabric.Answers.Answers.LogLevelStart(
                battleName,
                new Dictionary<string, object> {{"PVP", isPvp ? "true" : "false"}});
        }

        public void OnBattleComplete(string battleName, bool win, bool isPvp)
        {
            // Duration is in the units of XLF.HA.YA: a start at 100.0 and a completion at 145.5
            // give a Time of 45.5. If OnBattleStart never ran, _battleStartTime is 0 and Time
            // equals the raw clock value.
            var deltaTime = XLF.HA.YA - _battleStartTime;

            global::Fabric.Answers.Answers.LogLevelEnd(
                battleName, success: win, customAttributes: new Dictionary<string, object>
                {
                    {"PVP", isPvp ? "true" : "false"},
                    {"Time", deltaTime }
                });
        }

		/// <summary>
		/// Logs InitiatedCheckout with the product's IA price cast to float as the value and a
		/// fixed item count of 1; a null product sends nothing.
		/// </summary>
		public void OnCurrencyPurchaseBegan(IRA product)
		{
            if (FB.IsInitialized)
            {
                if (null != product)
                {
	                Dictionary<string, object> eventParameters = new Dictionary<string, object>();
	                eventParameters[AppEventParameterName.ContentID] = product.I;
	                eventParameters[AppEventParameterName.Currency] = product.FA;
	                eventParameters[AppEventParameterName.NumItems] = 1;
                    FB.LogAppEvent(AppEventName.InitiatedCheckout, (float) product.IA, eventParameters);
                }
            }
        }

        public void OnCurrencyPurchased(IRA productInfo, string receiptJson, string signature)
        {
            // The completed purchase goes to four services in turn. The integration gets the
            // receipt and the fixed store name "Google Play"; Facebook is called only if
            // initialized; Fabric gets the price converted to decimal; Adjust gets revenue and a
            // transaction id.
            _apsIntergration.CRJ(receiptJson, productInfo.I, productInfo.Z, productInfo.IA, productInfo.FA, "Google Play");

            if (FB.IsInitialized)
            {
	            Dictionary<string, object> eventParameters = new Dictionary<string, object>();
	            eventParameters[AppEventParameterName.ContentID] = productInfo.I;
	            eventParameters[AppEventParameterName.Currency] = productInfo.FA;
	            eventParameters[AppEventParameterName.NumItems] = 1;
                FB.LogAppEvent(AppEventName.Purchased, (float) productInfo.IA, eventParameters);
            }
            global::Fabric.Answers.Answers.LogPurchase(Convert.ToDecimal(productInfo.IA), productInfo.FA,
                success: true, itemName: productInfo.Z,
                itemId: productInfo.I);

            var adjustEvent = new AdjustEvent(PurchaseEventToken);
            adjustEvent.setRevenue(productInfo.IA, productInfo.FA);
            // The full receipt JSON string serves as the Adjust transaction id.
            adjustEvent.setTransactionId(receiptJson);
            Adjust.trackEvent(adjustEvent);
        }

        public void OnCurrencyPurchaseFailed(string productId, string errorId, string errorDetails)
        {
            global::Fabric.Answers.Answers.LogCustom("Purchase Failure",
                new Dictionary<string, object>
                {
                    {"Product ID", productId},
                    {"Error ID", errorId},
                    {"Error Details", errorDetails}
                });
        }

        public void OnSpentCurrency(GemsChangedEvent savedFlags)
        {
            if (FB.IsInitialized)
            {
                if (savedFlags.I < 0)
                {
                    FB.LogAppEvent(AppEventName.SpentCredits, -savedFlags.I);
                }
            }
        }

        public void OnVideoWatchRequested()
        {
            // A custom event with no attributes (null).
            global::Fabric.Answers.Answers.LogCustom("View Video Ad", null);
        }

        /// <summary>
        /// Tutorial completion goes to Facebook only when it is initialized, but always goes to
        /// Adjust with the player id.
        /// </summary>
        public void SendTutorialCompletedEvent(string playerId)
        {
            if (FB.IsInitialized)
            {
                FB.LogAppEvent(AppEventName.CompletedTutorial);
            }

            var adjustEvent = new AdjustEvent(TutorialCompletedEventToken);
            adjustEvent.addCallbackParameter("player_id", playerId);
            Adjust.trackEvent(adjustEvent);
        }
    }
}
