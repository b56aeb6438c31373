/*
 * Shows one mail in full inside a framed dialog. Setup stores the config service, then fills the
 * badge, title, sender, body and date. It picks the frame size from the mail type. Text mails hide
 * the items strip. Donation mails are cast to RFI and get one IFF display per valid entry. The
 * body is then scrolled to its top.
 */
using DarkTonic.MasterAudio;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic.Inbox {
	public sealed class ReadMailDialog : ORA {
		public override string TrackingId { get { return "ReadMailDialog"; } }
		public override LHA Frame { get { return m_Frame; } }
		[UsedImplicitlyAttribute]
		[SerializeField]
		private LHA m_Frame;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private UnityEngine.UI.Image m_FromBadge;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private AYA m_Title;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private AYA m_Date;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private AYA m_Body;
		[SerializeField]
		[UsedImplicitlyAttribute]
		private AYA m_From;
		[SerializeField]
		[UsedImplicitlyAttribute]
		private UnityEngine.UI.ScrollRect m_BodyScroll;
		[SerializeField]
		[UsedImplicitlyAttribute]
		private UnityEngine.UI.ScrollRect m_ItemsScroll;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private RectTransform m_ItemsContainer;
		[UsedImplicitlyAttribute]
		[SerializeField]
		private IFF m_ItemDisplayPrefab;
		[UsedImplicitlyAttribute]
		[SerializeField]
		[SoundGroup]
		private string m_SoundOnInit;
		/// <summary>
		/// Set only in Setup and read by the item validity check, so Setup must run before any
		/// items are built.
		/// </summary>
		private OWA m_ConfigService;
		public string SoundOnInit { get { return m_SoundOnInit; } }
		/// <summary>
		/// Spawns one item display under the items container, named after the item Id so rows can
		/// be told apart in the hierarchy.
		/// </summary>
		void instantiateItem( CatalogueEntity xItemsId ) {
			var lUiItem = Object.Instantiate( m_ItemDisplayPrefab );
			lUiItem.transform.SetParent( m_ItemsContainer );
			// SetParent keeps the world position by default and can change the local scale, so the
			// scale is reset to one after parenting.
			lUiItem.transform.localScale = Vector3.one;
			lUiItem.gameObject.name = xItemsId.Id;
			lUiItem.BJF( xItemsId.Type, xItemsId.Id, xItemsId.Amount, true );
		}
		public void Setup( SFI xMail, OWA configService ) {
			m_ConfigService = configService;
			// Always drawn as read, unlike list cells, which pass the mail's own read flag.
			m_FromBadge.sprite = HHA.GA( xMail.MailType, true );
			m_Title.KI( xMail.Title );
			m_From.VF( "inbox.sender", new EQF( "inbox.sender.system" ) );
			m_Body.KI( xMail.Body );
			m_Date.VF( JQF.AI( xMail.ServerTime ) );
			// Only Text and Donation are handled; for any other type the frame size and the items
			// strip visibility are left as they were.
			switch( xMail.MailType ) {
				case MailType.Text:
					m_Frame.XF = LHA.DialogSize.MediumThin;
					m_ItemsScroll.transform.parent.gameObject.SetActive( false );
					break;
				case MailType.Donation:
					m_Frame.XF = LHA.DialogSize.LargeThin;
					// A Donation mail that is not an RFI throws InvalidCastException here.
					var lMail = ( RFI )xMail;
					foreach( var lId in lMail.KA ) {
						// Entries THA.GA rejects are logged with their item and mail ids and
						// skipped, so one bad entry does not stop the rest.
						if( !THA.GA( m_ConfigService, lId ) ) {
							Debug.LogError( "Invalid item found in mail donation: " + lId.Id + " Mail id; " + xMail.Id );
							continue;
						}
						instantiateItem( lId );
					}
					// A horizontal position of 0 shows the start of the items strip.
					m_ItemsScroll.horizontalNormalizedPosition = 0.0f;
					m_ItemsScroll.transform.parent.gameObject.SetActive( true );
					break;
			}
			// A vertical position of 1 shows the top of the body text.
			m_BodyScroll.verticalNormalizedPosition = 1.0f;
		}
	}
}
