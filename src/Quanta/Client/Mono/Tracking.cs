/*
 * Sends Google Analytics hits for events, screen views, timings and purchases, each built with a
 * hit builder and logged through GoogleAnalytics.Instance. Initialize configures the
 * GoogleAnalytics component on the same object and starts a session. UseGa gates most calls, but
 * shop and ads events always go out. Screen views also pass while _gaReady is set. The account and
 * Facebook calls fill custom dimensions 1 to 3.
 */
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace Quanta.Client.Mono
{
    public sealed class Tracking : SubMonoBehaviour
    {
        private static int _id;
        private static int _sessionCount;
        private static int _firstAppStart;
        private string _lastAppNextEventId;
        public bool UseGa;
        private bool _gaReady;

        public Tracking()
        {
        }

        protected override void Initialize()
        {
            // Needs a GoogleAnalytics component on the same GameObject.
            GoogleAnalytics component = GetComponent<GoogleAnalytics>();
            component.GaId = "378";
            component.StartSession();
            base.Initialize();
        }

        public void GaEnable()
        {
            _gaReady = true;
        }

        public bool AreEventsEnabled(EventCategory category)
        {
            // Example: a Shop event is sent with UseGa off, while a Facebook event is dropped.
            return UseGa || category == EventCategory.Shop || category == EventCategory.Ads;
        }

        public void TrackGaStart()
        {
            GoogleAnalytics.Instance.StartSession();
        }

        public void SetGaSegment(string segment)
        {
            EventHitBuilder hit = new EventHitBuilder();
            hit.SetEventCategory(EventCategory.Account.ToString());
            hit.SetEventAction("SetSegment");
            // Dimension 1 is skipped for an empty segment, while dimension 2 always carries the
            // device model.
            if (!string.IsNullOrEmpty(segment))
            {
                hit.SetCustomDimension(1, segment);
            }
            hit.SetCustomDimension(2, SystemInfo.deviceModel);
            GoogleAnalytics.Instance.LogEvent(hit);
        }

        public void SetFacebookConnected(bool connected)
        {
            EventHitBuilder hit = new EventHitBuilder();
            hit.SetEventCategory(EventCategory.Facebook.ToString());
            hit.SetEventAction("SetConnected");
            hit.SetCustomDimension(3, connected.ToString());
            GoogleAnalytics.Instance.LogEvent(hit);
        }

        public void TrackGaReady()
        {
            // Clears _gaReady, ends the session, then logs the last recorded screen again, if
            // there is one.
            _gaReady = false;
            GoogleAnalytics.Instance.StopSession();
            if (!string.IsNullOrEmpty(_lastAppNextEventId))
            {
                GoogleAnalytics.Instance.LogScreen(_lastAppNextEventId);
            }
        }

        public void TrackAppNextEvent(string eventId)
        {
            // Passes when either UseGa or _gaReady is set; the id is kept so TrackGaReady can log
            // it again.
            if (!UseGa && !_gaReady)
            {
                return;
            }
            _lastAppNextEventId = eventId;
            AppViewHitBuilder screenHit = new AppViewHitBuilder();
            screenHit.SetScreenName(eventId);
            GoogleAnalytics.Instance.LogScreen(screenHit);
        }

        public void TrackEvent(EventCategory category, string action, string label = null, long? value = default(long?))
        {
            if (!AreEventsEnabled(category))
            {
                return;
            }
            EventHitBuilder hit = new EventHitBuilder();
            hit.SetEventCategory(category.ToString());
            hit.SetEventAction(action);
            hit.SetEventLabel(label);
            if (value.HasValue)
            {
                hit.SetEventValue(value.Value);
            }
            GoogleAnalytics.Instance.LogEvent(hit);
        }

        public void TrackTimingEvent(TimingCategory category, double timeInSeconds, string name = null, string label = null)
        {
            if (!UseGa)
            {
                return;
            }
            // Seconds become whole milliseconds by truncation; for example, 1.2346 s gives 1234.
            long num = (long) (timeInSeconds * 1000.0);
            TimingHitBuilder timingHit = new TimingHitBuilder();
            timingHit.SetTimingCategory(category.ToString());
            timingHit.SetTimingInterval(num);
            timingHit.SetTimingName(name);
            timingHit.SetTimingLabel(label);
            GoogleAnalytics.Instance.LogTiming(timingHit);
        }

        public void TrackTransaction(string transactionId, string sku, string name, double price, string currency, string store)
        {
            // Logs the transaction, then one item hit with the same id, quantity 1 and the SKU as
            // its name; tax and shipping are zero.
            TransactionHitBuilder transaction = new TransactionHitBuilder();
            transaction.SetTransactionId(transactionId);
            transaction.SetAffiliation(store);
            transaction.SetRevenue(price);
            transaction.SetTax(0.0);
            transaction.SetShipping(0.0);
            transaction.SetCurrencyCode(currency);
            GoogleAnalytics.Instance.LogTransaction(transaction);
            ItemHitBuilder item = new ItemHitBuilder();
            item.SetTransactionId(transactionId);
            item.SetSku(sku);
            item.SetName(sku);
            item.SetPrice(price);
            item.SetQuantity(1L);
            item.SetCurrencyCode(currency);
            GoogleAnalytics.Instance.LogItem(item);
            // A new session is started after each purchase.
            TrackGaStart();
        }
    }
}
