/*
 * Friendly-tournament room activity that starts races and reacts to notifications and pauses while
 * it is the top activity. Start resolves services and subscribes to events, and NC passes them to
 * the Prefab view. GenerateRoom checks the entry fee against connection.YA and runs StartRace.
 * StartRace loads the arena scene, charges the fee, waits for both the scene and the connection
 * callback, then switches to the leaderboard.
 */
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.SceneManagement;
using P31.Meter.LoadScripts;
using P31.Meter.AnalyticsEvents;

namespace A
{
	# pragma warning disable 1591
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

		public override string BW => "FriendlyTournamentRoom";
		public override bool XW => true;
		public override bool SW => true; // So we can press back
		public override bool KW => true;
		public override GameObject YW => Prefab.gameObject;
		public override QER LW => QER.Basic;
		/// <summary>
		/// While a race is starting HW is false, which lets TER.CanResumeGame return true with this
		/// room on top.
		/// </summary>
		public override bool HW => !startingGame;
		/// <summary>
		/// The fee is data.NR.ZR.AR when the current room's VA is set, and 0 otherwise; StartRace
		/// also uses it to choose the analytics event.
		/// </summary>
		public int EntryFee => manager.ReboundPromoPrefab.IY().VA ? data.NR.ZR.AR : 0;

		public override void NC()
		{
			Prefab.OA(this, friendlyTournaments, manager, data, connection, facebookLogin);
			Prefab.gameObject.SetActive(true);
			startingGame = false;
		}

		public override void VC()
		{
			Prefab.gameObject.SetActive(false);
			StopAllCoroutines();
			Prefab.QR.SetActive(false);
		}
		
		[UsedImplicitly]
		private void Start()
		{
			manager = Registry.Get<TER>();
			connection = Registry.Get<OHR>();
			data = Registry.Get<SPR>();
			friendlyTournaments = Registry.Get<FTR>();
			session = Registry.Get<IHR>();
			facebookLogin = Registry.Get<FacebookLoginHelper>();
			notifications = Registry.Get<OFR>();
			notifications.VR += OnSNSyncReceived;
			manager.BootRestartActivityPrefab.OnRequestRaceRetry += OnFriendlyTournamentManagerClose;
			Registry.Get<OER>().PR += OnGamePause;
		}

		private void OnGenerateRoomSuccess()
		{
			manager.ReboundPromoPrefab.XY(OnCafeShown, true, true);
		}
		
		public void HandleBackKey()
		{
			// Back is ignored once StartRace has begun; otherwise the rebound promo replaces the
			// stack.
			if (startingGame) {return;}
			manager.ShowReboundPromo();
		}

		public void GenerateRoom()
		{
			// Example: with a fee of 50 and YA of 30, the not-enough-currency dialog opens on the
			// Currency section and no race starts.
			if (EntryFee > connection.YA)
			{
				manager.ShowNotEnoughCurrencyMessage(ShopView.ShopSection.Currency);
				return;
			}
			StartCoroutine(StartRace());
		}

		public IEnumerator StartRace()
		{
			var room = manager.ReboundPromoPrefab.IY();
			// A room whose NA is false ends the coroutine before any scene load or charge.
			if (!room.NA)
			{
				yield break;
			}
			var arena = room.NR.I;
			sceneLoad = SceneManager.LoadSceneAsync(arena);
			var character = manager.CharacterSelectionActivityPrefab.Character;
			var opponent = manager.FriendlyTournamentCharacterSelectionActivityPrefab.SelectedTrail;
			var entryFee = EntryFee;
			session.TR = entryFee;
			// The fee is charged before the readiness wait, right after the scene load starts.
			manager.CurrencyManager.SR(entryFee);
			Prefab.QR.SetActive(true);
			var raceReady = false;
			connection.SW(room, character, opponent, () => raceReady = true);
			startingGame = true;

			// Both the async scene load and the connection.SW callback must finish; the loop
			// checks once per frame.
			while (!sceneLoad.isDone || !raceReady)
			{
				yield return null;
			}

			session.RA();
			Prefab.QR.SetActive(false);
			// Switching to the leaderboard pops this activity, and its VC stops its coroutines and
			// hides QR.
			manager.ShowLeaderboard(false);
			
			if (entryFee == 0)
			{
				WFR.BR(EventCategory.FriendlyTournaments, "RaceStart"); 
			}
			else
			{
				WFR.BR(EventCategory.FriendlyTournaments, "RaceRematch", "RoomView");
			}

			var eventName = "Friendly Tournament";
			var parameters = new Dictionary<string, object>
			{
				{"Restart", entryFee > 0},
				{"Arena", arena}
			};
			
			NQR.WR(eventName, parameters);
		}
		
		public void OnCafeShown()
		{
			Prefab.GA();
			Prefab.TR.SetActive(false);
		}
		
		public void ShowAnimatingOverlay()
		{
			Prefab.TR.SetActive(true);
		}
		
		private void OnSNSyncReceived(Support.SGNotificationType obj)
		{
			if (Status == IER.Creating && obj == Support.SGNotificationType.I)
			{
				OnGenerateRoomSuccess();
			}
		}

		private void OnFriendlyTournamentManagerClose()
		{
			Prefab.TR.SetActive(false);
		}

		private void OnGamePause(OER.PauseLength time)
		{
			// Any pause change, including Short, reloads the room while it is current.
			if (Status == IER.Creating)
			{
				OnGenerateRoomSuccess();
			}
		}
	}
}
