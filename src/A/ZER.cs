using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace A
{
	# pragma warning disable 1591
	/// <summary>
	/// The friendly tournament room. It starts a race by loading the arena scene and waiting for
	/// the server.
	/// </summary>
	public sealed class ZER : DER
	# pragma warning restore 1591
	{
		public TLR Prefab;

		private TER manager;
		private OHR connection;
		
		private FTR friendlyTournaments;
		private SPR data;
		private IHR session;
		private AsyncOperation sceneLoad;
		
		private FacebookLoginHelper facebookLogin;
		private OFR notifications;
		private bool startingGame;

		public override string Name => "FriendlyTournamentRoom";
		public override bool IncludeInDirectActivitySwitching => true;
		public override bool IsActive => true; // So we can press back
		public override bool CloseParentOnAwake => true;
		public override GameObject Content => Prefab.gameObject;
		public override QER ActivityKind => QER.Basic;
		/// <summary>
		/// Pausing is kept only until a race start begins.
		/// </summary>
		public override bool KeepsGamePaused => !startingGame;
		/// <summary>
		/// A rematch costs the balance rematch cost, and any other room is free.
		/// </summary>
		public int EntryFee => manager.ReboundPromoPrefab.GetRoom().IsRematch ? data.Master.Balance.RematchCost : 0;

		public override void CreateActivity()
		{
			Prefab.Config(this, friendlyTournaments, manager, data, connection, facebookLogin);
			Prefab.gameObject.SetActive(true);
			// Reset on every create, so a new room visit allows back again.
			startingGame = false;
		}

		public override void DestroyActivity()
		{
			Prefab.gameObject.SetActive(false);
			// Stops a pending StartRace so it does not finish after the room has closed.
			StopAllCoroutines();
			Prefab.LoadingOverlay.SetActive(false);
		}
		
		[UsedImplicitly]
		private void Start()
		{
			manager = PVA.Get<TER>();
			connection = PVA.Get<OHR>();
			data = PVA.Get<SPR>();
			friendlyTournaments = PVA.Get<FTR>();
			session = PVA.Get<IHR>();
			facebookLogin = PVA.Get<FacebookLoginHelper>();
			notifications = PVA.Get<OFR>();
			notifications.SNSyncReceived += OnSNSyncReceived;
			manager.BootRestartActivityPrefab.Finished += OnFriendlyTournamentManagerClose;
			PVA.Get<OER>().PauseChanged += OnGamePause;
		}

		private void OnGenerateRoomSuccess()
		{
			manager.ReboundPromoPrefab.LoadRoom(OnCafeShown, true);
		}
		
		public void HandleBackKey()
		{
			if (startingGame) {return;}
			manager.ShowReboundPromo();
		}

		public void GenerateRoom()
		{
			// The fee is checked against the cash balance before anything is spent. A shortfall
			// shows the cash shop prompt.
			if (EntryFee > connection.CashBalance)
			{
				manager.ShowNotEnoughCurrencyMessage(TTR.ShopSection.Cash);
				return;
			}
			StartCoroutine(StartRace());
		}

		public IEnumerator StartRace()
		{
			var room = manager.ReboundPromoPrefab.GetRoom();
			// A room that is not ready ends the coroutine quietly, without loading or charging.
			if (!room.IsReady)
			{
				yield break;
			}
			var arena = room.Arena.SceneName;
			// The scene load starts before spending and the race request, so both run in parallel.
			sceneLoad = SceneManager.LoadSceneAsync(arena);
			var character = manager.CharacterSelectionActivityPrefab.Character;
			var opponent = manager.FriendlyTournamentCharacterSelectionActivityPrefab.Opponent;
			// The fee is captured once so that the stake, the spend and the analytics all use the
			// same value.
			var entryFee = EntryFee;
			session.Stake = entryFee;
			manager.CurrencyManager.Spend(entryFee);
			Prefab.LoadingOverlay.SetActive(true);
			var raceReady = false;
			connection.StartFriendlyRace(room, character, opponent, () => raceReady = true);
			// Set after the race request. Back presses are ignored from here on.
			startingGame = true;

			// Waits for both the scene load and the server callback, whichever finishes last.
			while (!sceneLoad.isDone || !raceReady)
			{
				yield return null;
			}

			session.OnGameSceneLoaded();
			Prefab.LoadingOverlay.SetActive(false);
			manager.ShowLeaderboard(false);
			
			// Zero means a first race. Anything above zero is a paid rematch, and the analytics
			// events differ between the two.
			if (entryFee == 0)
			{
				CustomCrashAnalyticsLog.LogEvent(EventCategory.FriendlyTournaments, "RaceStart"); 
			}
			else
			{
				CustomCrashAnalyticsLog.LogEvent(EventCategory.FriendlyTournaments, "RaceRematch", "RoomView");
			}

			var eventName = "Friendly Tournament";
			var parameters = new Dictionary<string, object>
			{
				{"Restart", entryFee > 0},
				{"Arena", arena}
			};
			
			GameCenterHelper.ReportEvent(eventName, parameters);
		}
		
		public void OnCafeShown()
		{
			Prefab.UpdateRoom();
			Prefab.AnimatingOverlay.SetActive(false);
		}
		
		public void ShowAnimatingOverlay()
		{
			Prefab.AnimatingOverlay.SetActive(true);
		}
		
		private void OnSNSyncReceived(Support.SGNotificationType obj)
		{
			// Regenerates only while this room is the current, freshly created activity.
			if (Status == IER.Creating && obj == Support.SGNotificationType.Load)
			{
				OnGenerateRoomSuccess();
			}
		}

		private void OnFriendlyTournamentManagerClose()
		{
			Prefab.AnimatingOverlay.SetActive(false);
		}

		private void OnGamePause(OER.PauseLength time)
		{
			// Any pause change, including NoPause, reloads the room while it is current.
			if (Status == IER.Creating)
			{
				OnGenerateRoomSuccess();
			}
		}
	}
}
