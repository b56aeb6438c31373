using System.Collections.Generic;
using Fabric.Answers;
using Fabric.Crashlytics;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The app root: once the services are up it shows the connecting screen and lets the server
	/// connection handle messages; it restarts the game on errors and account switches.
	/// </summary>
	public sealed class QXA : Service
	{
		[SXF] private UXA screens;
		[SXF] private ServerConnection server;
		[SXF] private ALA game;

		private static QXA instance;

		public static bool Quitting { get; private set; }

		protected override void Awake()
		{
			instance = this;
			base.Awake();
		}

		protected override void MMA()
		{
			game.SL += OnProgressLoaded;
		}

		protected override void Initialize()
		{
			base.Initialize();

			JLA.SDF("Conductor initializing");
			Application.targetFrameRate = 60;

			// The first screen is shown on the next frame.
			this.I(DelayedInit);
		}

		private void DelayedInit()
		{
			screens.JGF(false);
			server.SetReady();
		}

		/// <summary>
		/// New progress takes the connecting screen on to the game. Progress that conflicts with
		/// the game's own restarts it with a dialog; other progress is read by the screens as they
		/// show it.
		/// </summary>
		private void OnProgressLoaded(WNF progress, UpdateProgressReason reason)
		{
			ReconnectScene connecting = screens.ZHF as ReconnectScene;
			if (connecting != null)
			{
				connecting.Continue();
			}
			else if (reason == UpdateProgressReason.StateConflict)
			{
				KXF("update." + reason.ToString().ToLower());
			}
		}

		/// <summary>
		/// After an account switch the connection is closed and, on the next frame, opened again
		/// for the new account.
		/// </summary>
		public void ZOF()
		{
			JLA.SDF("Account switched, reconnecting");

			game.PIJ();
			server.Disconnect();
			this.I(Restart);
		}

		private void Restart()
		{
			screens.JGF(false);
			server.Connect(true);
		}

		public static void KXF(string reason)
		{
			if (instance != null)
			{
				instance.InternalRestart(reason);
			}
			else
			{
				Debug.LogWarningFormat("Error occured before app is fully loaded. ErrorCode: {0}", reason);
			}
		}

		/// <summary>
		/// Shows the reconnect dialog for the reason over the connecting screen; its OK restarts.
		/// The reason's own texts are used when both exist; otherwise a network, update or unknown
		/// text is picked by the reason's prefix.
		/// </summary>
		private void InternalRestart(string reason)
		{
			JLA.YDF("Restarting. ErrorCode: " + reason);

			Answers.LogCustom("Error Restart", new Dictionary<string, object>
			{
				{ "Code", reason }
			});

			if (reason == "server.error")
			{
				reason = "network.conflict";
			}

			EQF title;
			EQF statement;

			string titleKey = "dialog.reconnect.title." + reason;
			string statementKey = "dialog.reconnect.message." + reason;

			if (JQF.OF(titleKey) && JQF.OF(statementKey))
			{
				title = EQF.RA(titleKey);
				statement = EQF.RA(statementKey);
			}
			else if (reason.StartsWith("network"))
			{
				title = EQF.RA("dialog.reconnect.title.network");
				statement = EQF.RA("dialog.reconnect.message.network");
			}
			else if (reason.StartsWith("update."))
			{
				title = EQF.RA("dialog.reconnect.title.update");
				statement = EQF.RA("dialog.reconnect.message.update");
			}
			else
			{
				Debug.LogError("Unexpected error code: " + reason);

				title = EQF.RA("dialog.reconnect.title.unknown");
				statement = new EQF("dialog.reconnect.message.unknown", reason);
			}

			screens.OWF("Restart", title, statement, 5, true, DialogType.DecisionNeeded, LHA.DialogSize.Default,
				new EHA("common.ok", Restart));
		}

		[UsedImplicitly]
		private void OnApplicationPause(bool paused)
		{
			// Pause events can arrive before the injected services are ready.
			if (!IsInitialized)
			{
				return;
			}

			if (paused)
			{
				game.PIJ();
				JLA.SDF("Going to background");
			}
			else
			{
				JLA.SDF("Returning from background");
			}
		}

		[UsedImplicitly]
		private void OnApplicationQuit()
		{
			Quitting = true;
			Crashlytics.SetKeyValue("Quitting", "true");
			JLA.SDF("OnApplicationQuit");
			game.PIJ();
		}
	}
}
