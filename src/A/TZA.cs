/*
 * Shows the newest messages of one chat channel in a fixed set of item views. A lock overlay
 * covers it while chat is locked, a preview fades in when no message is shown, and a badge shows
 * the unread count. GA must run before the component is enabled, because OnEnable subscribes
 * through the stored controllers. Every event ends in RefreshMessages.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using CanvasGroup = UnityEngine.CanvasGroup;

namespace A
{
	public sealed class TZA : MonoBehaviour
	{
		[SerializeField]
		[UsedImplicitly]
		private XHA _CANVASSCROLLRECT;
		[SerializeField]
		[UsedImplicitly]
		private GameObject _LOCKVIEW;
		[SerializeField]
		[UsedImplicitly]
		private GameObject _LATESTMSGVIEW;
		[UsedImplicitly]
		[SerializeField]
		private ChatChannel _CHANNEL;
		[SerializeField]
		[UsedImplicitly]
		private List<UZA> _CHANNELMSGITEM;
		[UsedImplicitly]
		[SerializeField]
		private GameObject _AREADROP;
		[SerializeField]
		[UsedImplicitly]
		private MyText _TXTAREADROP;
		private ServerConnection _PLAYERCTRL;
		private UFF _CLANCTRL;
		private System.Action _BACKACTION;

		/// <summary>
		/// The overlay's active state is the lock state, so OnChatUnlocked sets the overlay before
		/// refreshing.
		/// </summary>
		private bool IsLocked
		{
			get
			{
				return _LOCKVIEW.activeInHierarchy;
			}
		}

		public void GA(ServerConnection playerCtrl, UFF clanCtrl, System.Action backAction)
		{
			_PLAYERCTRL = playerCtrl;
			_CLANCTRL = clanCtrl;
			_BACKACTION = backAction;
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			_CANVASSCROLLRECT.LF = OnBack;
			// Applies the current unlock state first, which also fills the items, before listening
			// for changes.
			OnChatUnlocked(_PLAYERCTRL.NJJ);
			_PLAYERCTRL.MZA += OnChatUnlocked;
			// Alliance listens on PYA and every other channel on DYA. OnDisable must make the same
			// choice to remove the handler.
			switch (_CHANNEL)
			{
			case ChatChannel.Alliance:
				_CLANCTRL.PYA += OnMessagesChanged;
				break;
			default:
				_CLANCTRL.DYA += OnMessagesChanged;
				break;
			}
		}

		[UsedImplicitly]
		private void OnDisable()
		{
			_PLAYERCTRL.MZA -= OnChatUnlocked;
			switch (_CHANNEL)
			{
			case ChatChannel.Alliance:
				_CLANCTRL.PYA -= OnMessagesChanged;
				break;
			default:
				_CLANCTRL.DYA -= OnMessagesChanged;
				break;
			}
		}

		private void OnMessagesChanged()
		{
			RefreshMessages();
		}

		/// <summary>
		/// Fills items newest first. Each item's scan starts after the messages already used or
		/// skipped, and messages for which SOI is true are skipped and counted. For example, with
		/// five messages where the newest is skipped, item 0 takes index 3 and item 1 starts at
		/// index 2.
		/// </summary>
		private void RefreshMessages()
		{
			var messages = _CHANNEL == ChatChannel.Alliance ? _CLANCTRL.QYA : _CLANCTRL.XYA;
			var shown = 0;
			var skipped = 0;
			for (var i = 0; i < _CHANNELMSGITEM.Count; i++)
			{
				var item = _CHANNELMSGITEM[i];
				var offset = i + skipped;
				if (IsLocked || offset >= messages.Count)
				{
					item.AA();
					continue;
				}
				OFF message = null;
				for (var k = messages.Count - 1 - offset; k >= 0; k--)
				{
					var candidate = messages[k];
					if (_CLANCTRL.SOI(candidate))
					{
						skipped++;
						continue;
					}
					message = candidate;
					break;
				}
				if (message == null)
				{
					item.AA();
					continue;
				}
				item.KA(message);
				shown++;
			}
			// The preview appears only when chat is unlocked and no item got a message.
			var showPreview = !IsLocked && shown == 0;
			SetPreviewVisible(showPreview);
			RefreshUnreadCount();
		}

		private void RefreshUnreadCount()
		{
			if (_AREADROP == null)
			{
				return;
			}
			var count = _CLANCTRL.ROI();
			_AREADROP.SetActive(count > 0);
			_TXTAREADROP.SI = count.ToString("D");
		}

		private void OnChatUnlocked(bool unlocked)
		{
			_LOCKVIEW.SetActive(!unlocked);
			RefreshMessages();
		}

		private void SetPreviewVisible(bool visible)
		{
			// The preview is made transparent before it is activated, and a task then raises its
			// alpha. Hiding stops all coroutines so a running fade ends.
			if (visible)
			{
				var group = _LATESTMSGVIEW.GetComponent<CanvasGroup>();
				group.alpha = 0f;
				_LATESTMSGVIEW.SetActive(true);
				MXF.Z(this, TaskObject.LA(0.4f, alpha => { group.alpha = alpha; }), new TaskTag[0]);
				return;
			}
			StopAllCoroutines();
			_LATESTMSGVIEW.SetActive(false);
		}

		private void OnBack()
		{
			GVN.I(_BACKACTION);
		}
	}
}
