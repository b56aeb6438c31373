/*
 * Drives a panel where the player picks a name and an avatar, passing every change to the WWF
 * window that owns it and redrawing from that window's state. YA must run first: it stores the
 * window, data, avatar state and login context, creates the background once and wires each sticker
 * to an avatar. OnEnable then seeds the name. A logged-in player name goes to the window for a
 * server check, while the window's generated name is accepted at once. Later edits pass GA to the
 * window, whose answers come back through TA, XA, WA and UA.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using GameLogic;
using JetBrains.Annotations;

namespace A
{
	public sealed class OWF : MonoBehaviour
	{
		[UsedImplicitly, SerializeField] private DFF I;
		[UsedImplicitly, SerializeField] private BGA Z;
		[UsedImplicitly, SerializeField] private Image KA;
		[UsedImplicitly, SerializeField] private ZHA AA;
		[UsedImplicitly, SerializeField] private XHA FA;
		[UsedImplicitly, SerializeField] private List<NFF> IA = new List<NFF>();

		private WWF commanderWindow;
		private OWA commanderData;
		private ALA avatarState;
		private RectTransform background;
		private GooglePlusSocialLoginHelper context;
		/// <summary>
		/// Set on the first OnEnable so the PA and VA handlers are attached only once, even when
		/// the object is enabled again.
		/// </summary>
		private bool textHandlersAdded;
		private bool isEventFlow;
		private string defaultName;

		public string GA
		{
			get
			{
				// Trimmed field text after MyText.RJ; the same value is compared with server replies,
				// so both sides must use it.
				return MyText.RJ(I.AF.Trim());
			}
		}

		public void YA(WWF commanderInfoWindow, OWA commanderInfoData, ALA avatarData, GooglePlusSocialLoginHelper commanderInfoContext)
		{
			commanderWindow = commanderInfoWindow;
			commanderData = commanderInfoData;
			avatarState = avatarData;
			context = commanderInfoContext;

			// The background is made once and kept, so later YA calls reuse it. As first sibling
			// it is drawn behind the panel's other children.
			if (background == null)
			{
				background = Instantiate<RectTransform>(commanderInfoData.IF.IR(StoryBackground.Waterfalls));
				background.SetParent(GetComponent<RectTransform>(), false);
				background.SetAsFirstSibling();
				background.localScale = Vector3.one * ATF.TFJ;
			}

			WA();
			SetupAvatarStickers();
		}

		[UsedImplicitly]
		private void OnEnable()
		{
			// Both click handlers are assigned rather than added, so repeated enables replace them
			// instead of stacking.
			AA.LF = delegate
			{
				commanderWindow.LAJ();
			};
			FA.LF = delegate
			{
				commanderWindow.TXI(FA.ZFF);
			};

			I.BA = false;
			if (!textHandlersAdded)
			{
				I.PA += delegate
				{
					commanderWindow.OAJ(GA);
				};
			}

			bool isEvent = context.IsLoggedIn;
			string nameToUse = isEvent ? context.SocialCredentials.PlayerName : commanderWindow.UAJ;
			isEventFlow = isEvent;
			defaultName = nameToUse;

			I.AF = nameToUse;
			if (!textHandlersAdded)
			{
				textHandlersAdded = true;
				I.VA += delegate()
				{
					// Outside the logged-in flow, an emptied field is refilled with the default
					// name through MXF.I. In the logged-in flow it stays empty.
					if (string.IsNullOrEmpty(GA) && !isEventFlow)
					{
						MXF.I(this, delegate
						{
							I.AF = defaultName;
							I.MA = true;
						});
					}
				};
			}

			XA(false);

			// A logged-in name still needs a server check, while a generated name is marked valid
			// at once by XAJ.
			if (isEvent)
			{
				commanderWindow.OAJ(nameToUse);
			}
			else
			{
				I.MA = true;
				commanderWindow.XAJ(nameToUse);
			}
		}
		
		public void SA()
		{
			I.SF(GA);
		}

		public void WA()
		{
			KA.sprite = commanderWindow.PFI();
		}

		public void TA(bool nameIsValid, bool isBeingValidated)
		{
			AA.UMA(nameIsValid);
			AA.IIF((!isBeingValidated) ? "common.confirm" : "common.validating");
		}

		public void UA()
		{
			foreach(NFF sticker in IA)
			{
				sticker.KXI(commanderWindow.TAJ);
			}
		}

		private void SetupAvatarStickers()
		{
			var avatarData = commanderData.AF.I;

			var avatars = commanderData.IF.KR;
			// IA needs at least as many entries as KR has avatars, because sticker i shows avatar
			// i.
			for (int i=0;i<avatars.Length;i++)
			{
				var sticker = IA[i];
				// Declared inside the loop, so each callback captures its own avatar data rather
				// than the last one.
				var avatarClientData = avatarData[avatars[i]];

				sticker.cc(avatarClientData, avatarState, () =>
				{
					if (I.IF)
					{
						I.TF();
					}

					commanderWindow.FXI(avatarClientData.Id);
				});
			}
			
			Z.CRF = false;
			Z.LF = () => OnBackgroundClicked();
		}

		public void XA(bool show)
		{
			FA.gameObject.SetActive(show);
		}

		private void OnBackgroundClicked()
		{
			if (I.IF)
			{
				I.TF();
			}
		}
	}
}
