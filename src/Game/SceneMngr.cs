/*
 * Runs the app lifecycle. At startup it loads settings, starts update checks and notifications,
 * and connects on the next frame. It restarts the session after player-state updates, long
 * backgrounding or errors, and it queues reminder notifications on pause. Errors enter through the
 * static RestartWithMessage, which either shows a reconnect dialog whose button restarts, or
 * defers network and maintenance errors until loading ends, for Update to replay. Future<A> is a
 * one-shot result holder whose listeners are notified on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GameLogic;
using Networking.Main;
using GameLogic.Invasions;
using GameLogic.Skills;
using GameLogic.Tutorials;
using System.Runtime.InteropServices;
using DarkTonic.MasterAudio;
using Networking;
using System.Threading;
using Core;
using Fabric.Answers;
using Fabric.Crashlytics;
using GameLogic.Missions;
using JetBrains.Annotations;
using UnityEngine.SceneManagement;

namespace Game
{
	public sealed class Main : Base.MonoBehaviour
	{
		/// <summary>
		/// Tick timestamp of the last pause; resume compares against it to decide whether to
		/// restart.
		/// </summary>
		private long _enterBg = DateTime.UtcNow.Ticks;

		public static bool Quitting { get; private set; }

		/// <summary>
		/// On first access, resolves the app files directory through the Android UnityPlayer
		/// activity and caches it.
		/// </summary>
		public static string PersistentData
		{
			get
			{
				if (_persistentData == null)
				{
					var androidJC = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
					var javaObject = androidJC.GetStatic<AndroidJavaObject>("currentActivity");
					var jFile = javaObject.Call<AndroidJavaObject>("getFilesDir");
					_persistentData = jFile.Call<string>("getPath");
				}

				return _persistentData;
			}
		}

		[Inject]
		private ScreenMngr _screens;

		[Inject]
		private Server _server;

		[Inject]
		private UpdateChecker _updateChecker;

		[Inject]
		private NotificationMngr _notifications;

		[Inject]
		private SessionMngr _session;

		private string _restartReason;

		private static Main _inst;

		private static string _persistentData;

		/// <summary>
		/// True while the loading or connecting screen is active; network and maintenance restarts
		/// wait during that time.
		/// </summary>
		private bool DeferRestart
		{
			get
			{
				return _screens != null && (_screens.ActiveScreen is LoadingScreen || _screens.ActiveScreen is ConnectingScreen);
			}
		}

		protected override void OnInit()
		{
			_inst = this;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			_server.PlayerStateLoaded += LoadPlayerState;
		}

		protected override void Initialize()
		{
			GameDb.Load();
			base.Initialize();

			JLog.Info("Conductor initializing");
			Application.targetFrameRate = 60;

			_updateChecker.StartUpdateCheck();
			
			_notifications.SendAllQueuedNotifications();
			AppLaunchReward.Check();

			// Connecting waits for DelayedInit on the next frame, which loads the session and then
			// calls Restart(true).
			Coroutines.RunNextFrame(this, DelayedInit);

			AdjustCamera();
		}

		private static void AdjustCamera()
		{
			var mainCamera = GameObject.FindGameObjectWithTag("MainCamera").transform;
			var mainCanvas = GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<RectTransform>();

			// copy the position of the canvas to the camera
			var pos = mainCanvas.position;
			// The camera's local position takes the canvas's world position.
			mainCamera.localPosition = pos;
		}

		private void LoadPlayerState(WorldState world, UpdateProgressReason reason)
		{
			if (world.Tutorials.IsComplete(TutorialType.Onboarding))
			{
				_notifications.QueueDailyReminderFeatures(GameDb.DailyReminders);
			}
			_notifications.SendAllQueuedNotifications();

			// Reasons up to POST_SYNC_PU either call OnChangeSuccess on an open CustomNamingScreen
			// or restart. Later reasons go to the restart path with a code built from the
			// lowercased enum name, so a value named X yields "update.x".
			if (reason <= UpdateProgressReason.POST_SYNC_PU)
			{
				var player = _screens.DialogHistory.FirstOrDefault(s => s is CustomNamingScreen) as CustomNamingScreen;
				if (player != null)
				{
					player.OnChangeSuccess();
				}
				else
				{
					Restart(false);
				}
			}
			else
			{
				RestartWithMessage("update." + reason.ToString().ToLower());
			}
		}

		public void SwitchAccount()
		{
			JLog.Info("Account switched, reconnecting");

			_server.StopSync();
			_session.Clear();
			_session.Track("account_change", true);
			Coroutines.RunNextFrame(this, DelayedRestart);
		}

		private void Restart(bool skipSceneLoad)
		{
			// Clears any deferred reason, then resets screens and session and reconnects;
			// skipSceneLoad is passed to both resets.
			_restartReason = null;
			_screens.Reset(skipSceneLoad);
			_session.Restart(skipSceneLoad);
			_server.Connect(true);
		}

		private void ShowEndOfSupportMessage()
		{
			_screens.ShowDialog("ForcedUpdate", TermWithData.Get("dialog.update.title"), TermWithData.Get("dialog.update.message"), 10, true, DialogType.DecisionNeeded, Dialog.DialogSize.Default, new ButtonData("common.update", OnUpdateClicked, DialogButton.ButtonStyle.Normal, false));
		}

		private void OpenUpdateApp()
		{
			string url;
			if (Application.platform == RuntimePlatform.Android)
			{
				url = "https://play.google.com/store/apps/details?id=YOUR_PACKAGE_ID";
			}
			else
			{
				url = "https://itunes.apple.com/app/idYOUR_APP_STORE_ID?mt=8";
			}
			Application.OpenURL(url);
		}

		/// <summary>
		/// After the store opens, the end-of-support dialog is shown again, so it keeps covering
		/// the game.
		/// </summary>
		private void OnUpdateClicked()
		{
			OpenUpdateApp();
			_screens.CloseDialog(null);
			ShowEndOfSupportMessage();
		}

		[UsedImplicitly]
		private void OnApplicationPause(bool paused)
		{
			if (!IsInitialized)
			{
				return;
			}

			if (paused)
			{
				_enterBg = DateTime.UtcNow.Ticks;
				_server.Save();
				QueueBackgroundNotifications();
				JLog.Info("Going to background");
			}
			else
			{
				App.App.Instance.UpdateLanguageIfChanged();

				JLog.Info("Returning from background");
				_notifications.SendAllQueuedNotifications();

				// Elapsed time is in ticks. An absence of more than 15 minutes, e.g. 20, restarts
				// without a scene load and rechecks for updates, while 10 minutes only
				// reactivates.
				var elapsed = DateTime.UtcNow.Ticks - _enterBg;

				var facebookReopen = elapsed > TimeSpan.TicksPerMinute * 15;

				if (facebookReopen)
				{
					Restart(true);
					_updateChecker.StartUpdateCheck();
				}

				// The Facebook SDK is activated on every resume, and initialized first if needed;
				// the activate-app event is logged only after a long absence.
				if (Facebook.Unity.FB.IsInitialized)
				{
					Facebook.Unity.FB.ActivateApp();
					if (facebookReopen)
					{
						Facebook.Unity.FB.LogAppEvent("fb_mobile_activate_app");
					}
				}
				else
				{
					Facebook.Unity.FB.Init(
					() =>
					{
						Facebook.Unity.FB.ActivateApp();
						if (facebookReopen)
						{
							Facebook.Unity.FB.LogAppEvent("fb_mobile_activate_app");
						}
					});
				}
			}
		}

		private void QueueBackgroundNotifications()
		{
			// Nothing is queued before a world state exists.
			if (!_server.HasWorldState)
			{
				return;
			}

			// Three comeback reminders are queued at fixed delays, followed by energy, timer and
			// summon reminders when their thresholds are met.
			_notifications.QueueOutboundNotification(TermWithData.Get("notifications.comeback"), 259200L);
			_notifications.QueueOutboundNotification(TermWithData.Get("notifications.comeback"), 604800L);
			_notifications.QueueOutboundNotification(TermWithData.Get("notifications.comeback"), 1209600L);

			var world = _server.WorldState;
			if (world.Energy.GetAmount() <= 6)
			{
				_notifications.QueueOutboundNotification(TermWithData.Get("notifications.pveenergy"), world.Energy.NextRiseTimeStamp());
			}

			var village = world.Village;
			foreach (var building in village.GetBuildings("forge", false))
			{
				var forge = (IberianForge)building;
				// Forge and training reminders need more than 3600 remaining, while building and
				// summon reminders need more than 30.
				if (forge.Timer.Remaining > 3600L)
				{
					_notifications.QueueOutboundNotification(TermWithData.Get("notifications.forge"), forge.Timer.Remaining);
				}
			}

			foreach (var building in village.GetBuildings("trainingCamp", false))
			{
				var training = (TrainingCamp)building;
				if (training.Timer.Remaining > 3600L)
				{
					_notifications.QueueOutboundNotification(TermWithData.Get("notifications.training"), training.Timer.Remaining);
				}
			}

			foreach (var id in village.GetBuildingIds())
			{
				var building = village.GetBuilding(id);

				var buildCd = building.BuildTimer.Remaining;
				if (buildCd > 30)
				{
					_notifications.QueueOutboundNotification(new TermWithData("notifications.upgrade", new TermWithData(TermDb.BuildingKey(building.Config.Id))), buildCd);
				}
			}

			// Buildings being converted get their own message key, filled with the building's
			// term.
			foreach (var id in village.GetRestructingBuildingIds())
			{
				var building = village.GetBuilding(id);

				var buildCd = building.BuildTimer.Remaining;
				if (buildCd > 30)
				{
					_notifications.QueueOutboundNotification(new TermWithData("notifications.convert", new TermWithData(TermDb.BuildingKey(building.Config.Id))), buildCd);
				}

			}

			if (world.Summons.Timer.Remaining > 30)
			{
				_notifications.QueueOutboundNotification(TermWithData.Get("notifications.summon"), world.Summons.Timer.Remaining);
			}
		}

		[UsedImplicitly]
		private void OnApplicationQuit()
		{
			Quitting = true;
			Crashlytics.SetKeyValue("Quitting", "true");
			JLog.Info("OnApplicationQuit");
			_session.Close();
			_server.Save();
		}

		/// <summary>
		/// Before OnInit has registered an instance, the error code is only logged and no restart
		/// happens.
		/// </summary>
		public static void RestartWithMessage(string errorCode)
		{
			if (_inst != null)
			{
				_inst.InternalRestart(errorCode);
			}
			else
			{
				Debug.LogWarningFormat("Error occured before app is fully loaded. ErrorCode: {0}", errorCode);
			}
		}

		private void InternalRestart(string reason)
		{
			// A deprecated API shows the end-of-support dialog instead of restarting.
			if (reason == "api.deprecated")
			{
				ShowEndOfSupportMessage();
				return;
			}

			JLog.Warn("Restarting. ErrorCode: " + reason);

			Answers.LogCustom("Error Restart",
				new Dictionary<string, object>
				{
					{"Code", reason}
				});

			_restartReason = null;

			// A history conflict stops sync and restarts at once with no dialog. A concurrent
			// modification is renamed to this code, but it has already passed this check, so it
			// goes on to the dialog.
			if (reason == "update.historyconflict")
			{
				_server.StopSync();
				Restart(false);
				return;
			}

			if (reason == "server.concurrentmodification")
			{
				reason = "update.historyconflict";
				_server.StopSync();
			}

			if (_screens == null)
			{
				Restart(false);
				return;
			}

			// During loading or connecting, network and maintenance errors are stored and replayed
			// by Update once that screen is gone.
			if (DeferRestart && (reason == "network" || reason == "maintenance"))
			{
				_restartReason = reason;
				return;
			}

			if (reason == "server.error")
			{
				reason = "network.conflict";
			}

			TermWithData title;
			TermWithData statement;

			// Text lookup falls back in order: exact keys for the reason, then the generic network
			// or update texts by prefix, then an unknown-error text that carries the code. For
			// example, "server.error" becomes "network.conflict" and uses its own keys if both
			// exist, or the network texts if not.
			string key = "dialog.reconnect.title." + reason;
			string value = "dialog.reconnect.message." + reason;

			if (TermDb.Exists(key) && TermDb.Exists(value))
			{
				title = new TermWithData(key);
				statement = new TermWithData(value);
			}
			else if (reason.StartsWith("network"))
			{
				title = new TermWithData("dialog.reconnect.title.network");
				statement = new TermWithData("dialog.reconnect.message.network");
			}
			else if (reason.StartsWith("update."))
			{
				title = new TermWithData("dialog.reconnect.title.update");
				statement = new TermWithData("dialog.reconnect.message.update");
			}
			else
			{
				Debug.LogError("Unexpected error code: " + reason);

				title = new TermWithData("dialog.reconnect.title.unknown");
				statement = new TermWithData("dialog.reconnect.message.unknown", reason);
			}

			var buttonData = new ButtonData("common.ok", () => Restart(false), DialogButton.ButtonStyle.Normal, false);

			_screens.ShowDialog("Restart", title, statement, 5, true, DialogType.DecisionNeeded, Dialog.DialogSize.Default, buttonData);
		}

		[UsedImplicitly]
		private void Update()
		{
			// A deferred reason is retried once the blocking screen is gone, and InternalRestart
			// clears it, so it replays once.
			if (_restartReason != null && !DeferRestart)
			{
				InternalRestart(_restartReason);
			}

			TimeKeeper.DoUpdateTime(Time.deltaTime);
		}

		private void DelayedInit()
		{
			_session.Load();
			Restart(true);
		}

		private void DelayedRestart()
		{
			Restart(true);
		}
	}

	/// <summary>
	/// Holds one value or one error. The first Accept or Reject wins and later calls return false;
	/// the OrThrow variants throw instead.
	/// </summary>
	public sealed class Future<A>
	{
		private A _val;
		private Exception _e;
		private readonly object _lock = new object();

		public bool Complete { get; private set; }

		/// <summary>
		/// Throws if the future is not yet complete and rethrows a stored error; otherwise returns
		/// the accepted value.
		/// </summary>
		public A Out
		{
			get
			{
				if (!Complete) throw new InvalidFutureStateException("Future is not complete");
				if (_e != null) throw _e;
				return _val;
			}
		}

		public Exception Err
		{
			get 
			{
				if (!Complete) throw new InvalidFutureStateException("Future is not complete");
				return _e;
			}
		}

		public static Future<A> CreateOut(A val)
		{
			var f = new Future<A>();
			f.Accept(val);
			return f;
		}

		public static Future<A> CreateErr(Exception e)
		{
			var f = new Future<A>();
			f.Reject(e);
			return f;
		}

		public bool Accept(A val)
		{
			lock (_lock)
			{
				if (Complete) return false;
				_val = val;
				Complete = true;

				// Listeners registered before completion are invoked on the main thread with the
				// value, through the delegate as it stands at this moment.
				Async.EnqueueMainThread(OnSuccess, val);
			}
			return true;
		}

		public void AcceptOrThrow(A val)
		{
			if (!Accept(val)) throw new InvalidFutureStateException("Future is already complete");
		}

		public bool Reject(Exception e)
		{
			lock (_lock)
			{
				if (Complete) return false;
				_e = e;
				Complete = true;
				Async.EnqueueMainThread(OnError, e);
			}
			return true;
		}

		public void RejectOrThrow(Exception e)
		{
			if (!Reject(e)) throw new InvalidFutureStateException("Future is already complete");
		}

		private event Action<A> OnSuccess;
		private event Action<Exception> OnError;

		/// <summary>
		/// Before completion the callback is subscribed for main-thread delivery. After completion
		/// it runs at once on the calling thread, and only for a successful result.
		/// </summary>
		public void ListenSuccess(Action<A> success)
		{
			bool done;
			lock (_lock)
			{
				done = Complete;
				if (!done) OnSuccess += success;
			}
			if (done && _e == null) success(_val);
		}

		/// <summary>
		/// Mirrors ListenSuccess: once the future is complete, the handler runs at once, and only
		/// when the future holds an error.
		/// </summary>
		public void ListenError(Action<Exception> error)
		{
			bool done;
			lock (_lock)
			{
				done = Complete;
				if (!done) OnError += error;
			}
			if (done && _e != null) error(_e);
		}
	}
}

namespace Core
{
	/// <summary>
	/// Thrown when a Future is read before completion, or completed twice through an OrThrow
	/// method.
	/// </summary>
	[Serializable]
	public class InvalidFutureStateException : Exception
	{
		public InvalidFutureStateException(string message) : base(message) {}
		/// <summary>
		/// Deserialization constructor used by the runtime for [Serializable] exceptions.
		/// </summary>
		protected InvalidFutureStateException(
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
	}
}
