/*
 * Drives the inbox screen around the InboxMessages view it holds. GMA binds that view through NHF,
 * subscribes to the inbox service's LQ event, hands the view this menu and the service, then
 * activates it. QMA deactivates the view and removes the subscription, so GMA and QMA are meant to
 * run in pairs. While subscribed, incoming-mail operations and every YMA call rebuild the message
 * list. The view calls back into the public methods to close the screen, open a mail or open
 * social link URLs read from the config service.
 */
using DarkTonic.MasterAudio;
using A;
using JetBrains.Annotations;
using UI.Elements;
using UnityEngine;
using KeyValuePair = System.Collections.Generic.KeyValuePair<string, GameLogic.Inbox.SFI>;

namespace GameLogic.Inbox {
	public sealed class InboxMenu : XTA {
		public override string LA {
			get { return "Inbox"; }
		}
		public override GameObject XMA {
			get { return m_MessagesPrefab.gameObject; }
		}
		public override bool LMA {
			get { return true; }
		}
		[UsedImplicitlyAttribute]
		[SerializeField]
		private InboxMessages m_MessagesPrefab;

		[SXF]
		private ALA m_InboxService;
		[SXF]
		private OWA m_ConfigService;
		public override bool PMA { get { return true; } }

		public override void GMA() {
			// NHF receives the field by ref, so each later line uses the reference as it stands
			// after this call.
			this.NHF( ref m_MessagesPrefab );
			// Removed again in QMA; the handler stays attached only between the two calls.
			m_InboxService.LQ += OnInboxServiceUpdate;
			m_MessagesPrefab.InitializeFromScene( this, m_InboxService );
			XMA.SetActive( true );
		}

		public override void YMA() {
			m_MessagesPrefab.UpdateContent();
		}

		public override void QMA() {
			XMA.SetActive( false );
			// Unsubscribing after deactivation means incoming mail no longer rebuilds a hidden
			// list.
			m_InboxService.LQ -= OnInboxServiceUpdate;
		}

		void OnInboxServiceUpdate( PendingOperation xEventData ) {
			// Only incoming mails rebuild the list; other operation types are ignored.
			switch( xEventData.OperationType ) {
				case PendingOperationType.IncomingMail:
					m_MessagesPrefab.UpdateContent();
					break;
			}
		}

		public void Close() {
			WW.YWF( null );
		}

		public void OpenMail( SFI xValue ) {
			WW.NTF( xValue );
		}

		public void OpenFacebook() {
			// Each social method passes a string member of the config service's JF straight to
			// Application.OpenURL.
			Application.OpenURL( m_ConfigService.JF.I );
		}

		public void OpenGoogle() {
			Application.OpenURL( m_ConfigService.JF.Z );
		}

		public void OpenTwitter() {
			Application.OpenURL( m_ConfigService.JF.KA );
		}

		public void OpenWebsite() {
			Application.OpenURL( m_ConfigService.JF.AA );
		}

		public void OpenSupport() {
			Application.OpenURL( m_ConfigService.JF.FA );
		}
	}
}
