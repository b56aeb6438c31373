/*
 * Manages Android push and local notifications. EnableNotifications switches the setting and keeps
 * the server in step. Enabling registers with Google Cloud Messaging on first use, and the
 * registration event delivers the token to SendTokenToServer; later enables resend the cached
 * token. Disabling asks the server to drop the push data. Both server calls run as coroutines that
 * wait for the relay and then re-check the setting, so only the latest choice is sent.
 */
using System;
using System.Collections;
using JetBrains.Annotations;
using Networking.Main;
using Prime31;
using UnityEngine;

namespace Quanta.Client.Mono
{
    public sealed class GoogleNotificationManager : SubMonoBehaviour
    {
        private static string SenderId;

        [Inject]
        protected NetworkRelay Relay;
        [Inject]
        protected Check _check;

        private bool HasRegistered;
        private string Registration;
        private bool _allowNotifications;

        protected bool NotificationsEnabled
        {
            get
            {
                return _allowNotifications;
            }
            private set
            {
                _allowNotifications = value;
            }
        }

        public void TryToRegister()
        {
            // Only clears the setting; no registration happens here.
            NotificationsEnabled = false;
        }

        public void ScheduleNotification(NotificationType type, long seconds)
        {
            if (!NotificationsEnabled)
            {
                return;
            }
            ScheduleNotification(Localization.GetNotificationText(type), seconds);
        }

        public void EnableNotifications(bool isEnabled)
        {
            // Repeating the current value does nothing, so no duplicate server requests are sent.
            if (NotificationsEnabled == isEnabled)
            {
                return;
            }
            NotificationsEnabled = isEnabled;
            if (NotificationsEnabled)
            {
                if (!HasRegistered)
                {
                    RegisterHandlers();
                    return;
                }
                // If registered but no token has arrived yet, nothing is sent here; the
                // registration event sends it when it fires.
                if (Registration != null)
                {
                    SendTokenToServer(Registration);
                    return;
                }
            }
            else
            {
                StartCoroutine(SendTokenToServerCoroutine());
            }
        }

        private void SetRegistered()
        {
            // Set right after the register call, before success is known, so later enables never
            // register again.
            HasRegistered = true;
        }

        private void RegisterHandlers()
        {
            // The handler is added only once, because RegisterHandlers runs only while
            // HasRegistered is false.
            GoogleCloudMessagingManager.registrationSucceededEvent += SendTokenToServer;
            GoogleCloudMessaging.register("YOUR_GCM_SENDER_ID");
            SetRegistered();
        }

        protected void SendTokenToServer(string token)
        {
            // Cached so that re-enabling can resend without registering again.
            Registration = token;
            StartCoroutine(SendTokenToServerCoroutine(token));
        }

        private IEnumerator SendTokenToServerCoroutine(string token)
        {
            while (!Relay.IsReadyToStart)
            {
                yield return null;
            }
            // Re-checked after the wait because the setting may have been turned off meanwhile;
            // the token is then not sent but stays cached.
            if (NotificationsEnabled)
            {
                Relay.Send<SetPushDataRequest>(new SetPushDataRequest { IsAndroid = true, Token = token, Language = Localization.CurrentLanguage.ToString() }, false);
            }
            yield break;
        }

        private IEnumerator SendTokenToServerCoroutine()
        {
            while (!Relay.IsReadyToStart)
            {
                yield return null;
            }
            // Likewise, the removal is skipped if notifications were turned back on during the
            // wait.
            if (!NotificationsEnabled)
            {
                Relay.Send<RemovePushDataRequest>(new RemovePushDataRequest(), false);
            }
            yield break;
        }

        private void ScheduleNotification(string text, long seconds)
        {
            // The delay is measured from now, converted from seconds.
            NotificationCenter.ScheduleNotification(TimeSpan.FromSeconds(seconds), "Empires & Puzzles", text, new Color32(0, 0, 0, 0), "notify_icon_small");
        }

        public void CancelAllNotifications()
        {
            NotificationCenter.CancelAllLocalNotifications();
        }
    }
}
