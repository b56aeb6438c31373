/*
 * Displays the inbox message list and the social links panel under two tabs. InboxMenu calls
 * InitializeFromScene before activating this object, and OnEnable relies on that, since it binds
 * m_Menu's methods to the close and social buttons. InitializeFromScene registers the tabs,
 * selects the messages tab and builds the list. UpdateContent refreshes the unread counter and
 * replaces the OQF list with the mails sorted newest first. Update ticks the list each frame
 * through KF once a list exists.
 */
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using GameLogic.Inbox;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using KeyValuePair = System.Collections.Generic.KeyValuePair<string, GameLogic.Inbox.SFI>;

namespace UI.Elements {
	public sealed class InboxMessages : MonoBehaviour {
		[UsedImplicitlyAttribute]
		[SerializeField]
		private LRA m_Frame;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private LYF m_TabbedNavigationController;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private UnityEngine.UI.ScrollRect m_ScrollRect;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private RectTransform m_ScrollRectContent;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private RectTransform m_RowClassName;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private GameObject m_EmptyHint;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private GameObject m_SocialLinks;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private XHA m_Facebook;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private XHA m_Google;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private XHA m_Twitter;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private XHA m_Website;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private XHA m_Support;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private AYA m_UnreadMailsCount;
		private InboxMenu m_Menu;
		private ALA m_InboxService;
		private OQF<SFI, InboxMessageCell> m_List;
		public void InitializeFromScene( [NotNull] InboxMenu menu, [NotNull] ALA inboxService ) {
			m_Menu = menu;
			m_InboxService = inboxService;
			m_TabbedNavigationController.AA( new List<TabType>() {
				TabType.InboxMessages,
				TabType.InboxSocial
			} );
			// The handler is attached before FA selects the messages tab, so a change event raised
			// by that selection reaches onTabChanged.
			m_TabbedNavigationController.Z += onTabChanged;
			m_TabbedNavigationController.FA( TabType.InboxMessages );
			UpdateContent();
		}
		/// <summary>
		/// Exactly one of the social panel and the message scroll is visible for these two tabs;
		/// any other tab leaves both as they are.
		/// </summary>
		void onTabChanged( TabType tab ) {
			switch (tab) {
			case TabType.InboxMessages:
				m_SocialLinks.SetActive( false );
				m_ScrollRect.gameObject.SetActive( true );
				break;
			case TabType.InboxSocial:
				m_SocialLinks.SetActive( true );
				m_ScrollRect.gameObject.SetActive( false );
				break;
			}
		}
		[UsedImplicitlyAttribute]
		private void OnEnable() {
			// Each enable scrolls the list back to the top.
			m_ScrollRect.verticalNormalizedPosition = 1.0f;
			// Assignment replaces any earlier handler, so repeated enables do not stack callbacks.
			m_Frame.TF = m_Menu.Close;
			m_Facebook.LF = m_Menu.OpenFacebook;
			m_Google.LF = m_Menu.OpenGoogle;
			m_Twitter.LF = m_Menu.OpenTwitter;
			m_Website.LF = m_Menu.OpenWebsite;
			m_Support.LF = m_Menu.OpenSupport;
		}
		[UsedImplicitlyAttribute]
		private void Update() {
			// m_List stays null until the first UpdateContent call.
			if( m_List != null ) {
				m_List.KF();
			}
		}
		public void UpdateContent() {
			updateNotificationCounter();
			var mails = m_InboxService.RXF.YF.KA();
			// Newest first; server times 10, 30 and 20 order as 30, 20, 10.
			mails = mails.OrderByDescending( m => m.ServerTime ).ToList();
			// With no mails the hint appears and the list is still rebuilt, with no rows.
			m_EmptyHint.SetActive( mails.Count == 0 );
			var data = mails
				.Select( m => new KeyValuePair( m.Id, m ) );
			// Each call builds a new list keyed by mail Id, replacing the previous one.
			m_List = new OQF<SFI, InboxMessageCell>( data, m_RowClassName, m_ScrollRect, m_ScrollRectContent, true, OnItemClicked );
		}
		/// <summary>
		/// Sets the Button action of the entry at xIndex so that pressing it calls OpenMail with
		/// that entry's Z.
		/// </summary>
		void OnItemClicked( int xIndex ) {
			var item = m_List.UA[xIndex];
			item.FA.Button.LF = ( ) => m_Menu.OpenMail( item.Z );
		}
		void updateNotificationCounter() {
			var count = m_InboxService.RXF.YF.Z;
			// A count of zero hides the counter's parent; any other count shows it with the number
			// as text.
			if( count == 0 ) {
				m_UnreadMailsCount.transform.parent.gameObject.SetActive( false );
				return;
			}
			m_UnreadMailsCount.transform.parent.gameObject.SetActive( true );
			m_UnreadMailsCount.KI( count.ToString() );
		}
	}
}
