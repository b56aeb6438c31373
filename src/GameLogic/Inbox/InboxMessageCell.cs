/*
 * Renders one inbox mail as a list row. IKF fills the badge, title, a one-line body preview, date,
 * sender label and unread banner from an SFI. FKF gives every row the same size of 250, and
 * Spacing is a fixed 50. JKF and EKF have empty bodies, so this row reacts to neither.
 */
using DarkTonic.MasterAudio;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace GameLogic.Inbox {
	public sealed class InboxMessageCell : MonoBehaviour, LQF<SFI> {
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private UnityEngine.UI.Image m_FromBadge;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA m_Title;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA m_BrowsingText;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA m_Date;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private AYA m_From;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private XHA m_Button;
		[JetBrains.Annotations.UsedImplicitlyAttribute]
		[UnityEngine.SerializeField]
		private GameObject readBanner;
		private int m_MinSize = 0;
		private int m_MaxSize = 0;
		private float m_ScaleDuration;
		public int MinSize {
			get { return m_MinSize; }
			private set { m_MinSize = value; }
		}

		public int MaxSize {
			get { return m_MaxSize; }
			private set { m_MaxSize = value; }
		}
		public XHA Button { get { return m_Button; } }
		/// <summary>
		/// The mail argument is not read, so row size never varies with the content.
		/// </summary>
		public int FKF( SFI xValue ) { return 250; }

		public int Spacing { get { return 50; } }

		public float ScaleDuration {
			get { return m_ScaleDuration; }
			private set { m_ScaleDuration = value; }
		}
		public void IKF( SFI xValue ) {
			// The read flag is passed in, so read and unread mails of one type can show different
			// badges.
			m_FromBadge.sprite = HHA.GA( xValue.MailType, xValue.Read );
			m_Title.KI( xValue.Title );
			// Line breaks become spaces so the preview stays on one line; "Hi\r\nthere" becomes
			// "Hi  there" with two spaces.
			m_BrowsingText.KI( xValue.Body.Replace('\r',' ').Replace('\n',' ') );
			m_Date.VF( JQF.AI( xValue.ServerTime ) );
			// Built from fixed keys, so every mail shows the same sender regardless of its
			// content.
			m_From.VF( "inbox.sender", new EQF( "inbox.sender.system" ) );
			// Shown only while the mail is unread.
			readBanner.SetActive( !xValue.Read );
		}
		public void JKF( float xProgress ) { }
		public void EKF() { }
	}
}
