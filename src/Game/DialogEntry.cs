/*
 * Presents a DialogContent as a non-fullscreen screen entry. Setup must run first: it parents the
 * content and sets its title, close handler, dismissability and buttons. Only at its end does it
 * store _content, which the popup, HUD, blocking and show logic read. Show, Resume and Hide toggle
 * the content's game object, and DestroyScreen destroys it along with this entry.
 */
using System;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;

namespace Game
{
	public sealed class DialogEntry : ScreenEntry
	{
		[SerializeField]
		[UsedImplicitly]
		private DialogButton ButtonPrefab;

		[UsedImplicitly]
		[SerializeField]
		private GameObject Container;

		private string _trackingId;

		private DialogContent _content;

		[Inject]
		private Server _server;

		public override string TrackingName
		{
			get { return "Dialog" + _trackingId; }
		}

		public override GameObject Background
		{
			get { return null; }
		}

		public override bool IsFullscreen
		{
			get { return false; }
		}

		public override bool AllowsPopups
		{
			get { return _content.AllowsPopups; }
		}

		public override bool HidesHud
		{
			get { return _content.HidesHud; }
		}

		public override IScreenContent Content
		{
			get { return _content as IScreenContent; }
		}

		public override void Show()
		{
			if (_content == null)
			{
				return;
			}

			_content.Show();
			_content.gameObject.SetActive(true);

			var frame = _content.Frame;
			// Without a world state this counts as outside a tutorial, so the pop-in plays; it is
			// skipped only while a tutorial is active.
			var inTutorial = _server.HasWorldState && _server.WorldState.Tutorials.CurrentTutorialType != TutorialType.None;
			if (!inTutorial)
			{
				Coroutines.Run(this, Tweens.PopIn(frame.transform, UiConfig.Instance.DialogPopIn, 0f));
			}
		}

		public override void Resume()
		{
			if (_content)
			{
				_content.Resume();
				_content.gameObject.SetActive(true);
			}
		}

		public override bool IsBlocking()
		{
			// Only DialogType.Normal dialogs are dismissable, so every other type blocks.
			return !_content.Frame.Dismissable;
		}

		public override void Hide(bool immediate)
		{
			if (_content)
			{
				_content.gameObject.SetActive(false);
			}
		}

		public override void DestroyScreen()
		{
			if (_content)
			{
				Destroy(_content.gameObject);
			}
			Destroy(gameObject);
		}

		public void Close()
		{
			Screens.CloseDialog(null);
		}

		public void Setup(RectTransform parent, DialogContent content, TermWithData title, DialogType type, params ButtonData[] buttons)
		{
			var rect = content.GetComponent<RectTransform>();
			rect.SetParent(parent, false);
			rect.localScale = Vector3.one;

			_trackingId = content.TrackingId;
			content.Frame.Title = title;
			// The handler clears itself after cleanup, so a later close of the frame does not run
			// it again.
			content.Frame.OnClose = () =>
			{
				content.Cleanup();
				content.Frame.OnClose = null;
				Close();
			};
			content.Frame.Dismissable = type == DialogType.Normal;

			int width;
			if (buttons.Length > 0)
			{
				// The cast applies before the division, so this is integer math: a 601.5-wide area
				// with 3 buttons gives 601 / 3 - 10 = 190.
				width = (int)content.Frame.ButtonArea.rect.width / buttons.Length - 10;
			}
			else
			{
				width = 0;
			}

			foreach (var data in buttons)
			{
				var instance = Instantiate<DialogButton>(ButtonPrefab);
				var button = instance.GetComponent<DialogButton>();
				button.Uppercase = !data.Lowercase;
				button.Width = width;
				button.SetContents(data.Contents);

				// A button without its own action just closes the dialog.
				var onClick = data.OnClick ?? new Action(Close);
				// The click cleans up and detaches the frame's close handler first, so the close
				// path does not also run, and then it queues the action on the main thread.
				button.OnClick = () =>
				{
					content.Cleanup();
					content.Frame.OnClose = null;
					Async.EnqueueMainThread(onClick);
				};
				button.Style = data.ButtonStyle;
				content.AddButton(button, true);
			}

			_content = content;
		}
	}
}
