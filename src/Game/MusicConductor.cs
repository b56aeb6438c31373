/*
 * Switches background music between named playlists as screens and dialogs change, and plays a
 * collect sound when loot finishes animating. OnInit applies the stored volumes and subscribes to
 * dialog-closed, loot and screen-history events. Each screen event resolves a playlist and hands
 * it to ChangePlaylist, which records the active one in _current.
 */
using System.Collections.Generic;
using DarkTonic.MasterAudio;
using GameLogic;
using GameLogic.Events;
using GameLogic.Loot;
using GameLogic.Shop;
using GameLogic.Tutorials;
using JetBrains.Annotations;

namespace Game
{
	public sealed class MusicConductor : Base.MonoBehaviour
	{
		public const string Menu = "Menu";
		public const string Battle = "Battle";
		public const string Quests = "Quests";

		private readonly Dictionary<PlaylistType, string> _playlists;

		private PlaylistType _current;

		[Inject]
		private GameRunner _runner;

		[Inject]
		private Server _server;

		[Inject]
		private ScreenMngr _screens;

		public MusicConductor()
		{
			_playlists = new Dictionary<PlaylistType, string>
			{
				{ PlaylistType.Menu, Menu },
				{ PlaylistType.Battle, Battle },
				{ PlaylistType.Quests, Quests }
			};
		}

		protected override void OnInit()
		{
			MasterAudio.MasterVolumeLevel = GameDb.MasterVolume;
			MasterAudio.PlaylistMasterVolume = GameDb.MusicVolume;

			_screens.DialogClosed += (prev) => ScreenChanged();
			_server.LootDoneAnimating += LootDoneAnimating;
			_runner.ActiveScreenHistoryChanged += ScreenChanged;
		}

		private void LootDoneAnimating(ConsumeReward reward)
		{
			if (reward.Reward.ProductType != ProductType.Lottery && reward.Reward.ProductType != ProductType.Subscription)
			{
				MasterAudio.PlaySoundAndForget("collect_valuable");
			}
		}

		private void ScreenChanged()
		{
			PlaylistType newPlaylist;

			// When the runner has a last dialog, the runner picks the playlist; otherwise the
			// active screen's setting is used.
			if (_runner.LastDialog != null)
			{
				newPlaylist = _runner.GetPlaylist();
			}
			else
			{
				newPlaylist = _screens.ActiveScreen.Playlist;
			}

			ChangePlaylist(newPlaylist);
		}

		public void ChangePlaylist(PlaylistType playlist)
		{
			if(playlist == PlaylistType.SameAsPrevious)
			{
				return;
			}
			
			if (playlist == _current)
			{
				return;
			}

			// Silent fades all playlists to zero over 0.5 without switching tracks. Leaving
			// Silent, as in Silent then Battle, fades back to full volume and then changes to
			// "Battle".
			if (playlist == PlaylistType.Silent)
			{
				MasterAudio.FadeAllPlaylistsToVolume(0f, 0.5f);
				_current = playlist;
				return;
			}
			else
			{
				if (_current == PlaylistType.Silent)
				{
					MasterAudio.FadeAllPlaylistsToVolume(1f, 0.5f);
				}
			}

			// Only Menu, Battle and Quests are mapped; any other type that reaches this lookup
			// throws KeyNotFoundException.
			var playlistName = _playlists[playlist];
			MasterAudio.ChangePlaylistByName(playlistName);

			_current = playlist;
		}
	}
}
