/*
 * Keeps a stack of activities, with the top one current, and moves between a fixed set of screen
 * activities. SwitchTo empties the stack before entering its target, PushActivity layers an
 * activity over the others, and MV removes the top and resumes the one below. Each of the three
 * reports the new current activity to GD listeners. Dialog requests instantiate a fresh VZD,
 * configure it and push it. Update routes Escape presses to the current activity, and the stack is
 * flattened to an array for Unity serialization.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class FZD : MonoBehaviour, ISerializationCallbackReceiver
	{
		public Camera FD;
		public RectTransform DD;
		public CCD ND;
		public DZD VD;
		public MZD BD;
		public XZD ED;
		public NZD WD;
		public SZD YD;
		public EZD AD;
		public TZD TD;
		public PZD XD;
		public IZD MD;
		public YZD OD;
		public GameObject ZD;
		public LLD UD;
		public AZD RD;
		public HZD JD;
		public RZD HD;
		public UZD PD;
		private USD gameState;
		private bool automaticallySwitchingActivities;
		public Stack<GID> I = new Stack<GID>();
		private GID[] serializedActivities;

		public event Action CD;

		public event Action<GID> GD;

		public bool QD => I.Count > 0;

		/// <summary>
		/// Stack.Peek throws on an empty stack, so check QD first wherever the stack can be empty.
		/// </summary>
		public GID FN => I.Peek();

		/// <summary>
		/// Searches from the top down and returns the first activity whose LV is set, or null if
		/// none is.
		/// </summary>
		public GID DN => I.FirstOrDefault(IsCovering);

		public bool AutomaticallySwitchingActivities
		{
			get
			{
				return automaticallySwitchingActivities;
			}
			set
			{
				automaticallySwitchingActivities = value;
			}
		}

		[UsedImplicitly]
		private void Awake()
		{
			// Registers with QFN, which supplies a USD through SetGameState; the ready callback
			// then switches to the boot activity VD.
			QFN.VD<FZD>(this, OnDependenciesReady, new FDN[] { FDN.VD<USD>(SetGameState) });
		}

		[UsedImplicitly]
		private void Update()
		{
			if (AutomaticallySwitchingActivities)
			{
				return;
			}
			// Runs only on key release and only when the current activity allows going back (GV).
			// The branches are tested in order, so the named screens win over the generic dialog
			// case, and a plain pop needs at least two activities, so the last one is never
			// removed.
			if (Input.GetKeyUp(KeyCode.Escape) && FN.GV)
			{
				VZD dialog = FN as VZD;
				if (FN == RD)
				{
					// On RD, back asks to confirm quitting: the yes button calls Application.Quit,
					// and cancel has no action.
					PN(new IHD("dialog.exit.title"), new IHD("dialog.exit.message"), DialogImage.Z, new FKD.QGD(new IHD("button.cancel"), null, ButtonColor.FD), new FKD.QGD(new IHD("button.yes"), Application.Quit, ButtonColor.Z));
				}
				else if (FN == JD || FN == ED)
				{
					WN();
				}
				else if (FN == HD)
				{
					YN();
				}
				else if (FN == PD)
				{
					PD.LE();
				}
				else if (FN == AD)
				{
					AD.OE(!AD.WN);
				}
				else if (FN == OD)
				{
					OD.LE();
				}
				else if (dialog != null)
				{
					dialog.MB();
				}
				else if (I.Count > 1)
				{
					MV();
				}
			}
		}

		private void OnDependenciesReady()
		{
			SwitchTo(VD);
		}

		public void VN(bool notifyListeners)
		{
			if (notifyListeners)
			{
				FFN.I(CD);
			}
			// When notifyListeners is true, CD listeners are told before the reconnect starts, and
			// the same flag is passed on as explicitReconnect.
			BN(0, notifyListeners);
		}

		public void BN(int errorCode, bool explicitReconnect)
		{
			if (errorCode != 0)
			{
				Debug.LogWarning("StartReconnect. ErrorCode: " + errorCode);
			}
			BD.IW(errorCode, explicitReconnect);
			SwitchTo(BD);
		}

		public void EN()
		{
			// Goes to XD only when gameState.LB("Gameplay") and PRD.CD are both false; otherwise
			// it goes to RD.
			if (!gameState.LB("Gameplay") && !PRD.CD)
			{
				SwitchTo(XD);
			}
			else
			{
				WN();
			}
		}

		public void WN()
		{
			SwitchTo(RD);
		}

		public void YN()
		{
			SwitchTo(JD);
		}

		public void AN()
		{
			SwitchTo(HD);
		}

		public void TN()
		{
			SwitchTo(PD);
		}

		public void XN()
		{
			SwitchTo(ED);
		}

		public void MN()
		{
			PushActivity(WD);
		}

		public void ON()
		{
			SwitchTo(YD);
		}

		public void IN(bool mode)
		{
			AD.TE(mode);
			SwitchTo(AD);
		}

		public void ZN()
		{
			SwitchTo(XD);
		}

		public void UN(FRD result, ESD details, float score)
		{
			TD.TE(result, details, score);
			SwitchTo(TD);
		}

		public void RN(IZD.ShopSection section)
		{
			PushActivity(MD);
			MD.UW(section);
		}

		public void JN()
		{
			PushActivity(UD);
		}

		public void HN()
		{
			PushActivity(OD);
		}

		public void PN(IHD title, IHD message, DialogImage image, params FKD.QGD[] buttons)
		{
			PN(title, message, image, DialogType.I, null, buttons);
		}

		public void PN(IHD title, IHD message, DialogImage image, DialogType type, Action onClose = null, params FKD.QGD[] buttons)
		{
			if (buttons.Length == 0)
			{
				buttons = new FKD.QGD[1]
				{
					new FKD.QGD(new IHD("button.ok"), null, ButtonColor.Z)
				};
			}
			VZD dialog = CreateDialogActivity();
			dialog.OB(DD, title, message, image, type, onClose, buttons);
			PushActivity(dialog);
		}

		public void SN(IHD text, bool useAlternateLayout, bool isModal, Action onClose)
		{
			VZD dialog = CreateDialogActivity();
			dialog.IB(DD, text, useAlternateLayout, isModal, onClose);
			PushActivity(dialog);
		}

		public void GN(ARD purchase, string productId, GUD game, PSD store)
		{
			VZD dialog = CreateDialogActivity();
			bool fromShopOrGameplay = FN.PV == "Shop" || FN.PV == "Gameplay";
			dialog.ZB(DD, purchase, productId, game, ND, store, fromShopOrGameplay);
			// VZD names its promo dialogs "DialogCharacterPromo" and "DialogCoinPromo". A purchase
			// started from either one therefore replaces it rather than stacking on top, while
			// fromShopOrGameplay was read before this pop.
			if (FN.PV.Contains("Promo"))
			{
				MV();
			}
			AD.ME();
			PushActivity(dialog);
			ND.UD(1f);
		}

		public void KN(int day)
		{
			VZD dialog = CreateDialogActivity();
			dialog.UB(DD, day, gameState);
			PushActivity(dialog);
		}

		public void LN(int level, int reward, Action onClose)
		{
			VZD dialog = CreateDialogActivity();
			dialog.RB(DD, level, reward, onClose);
			PushActivity(dialog);
		}

		public void QN(WZD reward)
		{
			VZD dialog = CreateDialogActivity();
			dialog.HB(DD, reward);
			PushActivity(dialog);
		}

		public void FV(KUD energy, FSD offer)
		{
			VZD dialog = CreateDialogActivity();
			dialog.JB(DD, gameState, energy, offer);
			PushActivity(dialog);
		}

		public void DV(ERD missions, Action onClose)
		{
			VZD dialog = CreateDialogActivity();
			dialog.PB(DD, gameState, ND, missions, onClose);
			PushActivity(dialog);
		}

		public void NV(GPD promo, GUD game)
		{
			VZD dialog = CreateDialogActivity();
			dialog.SB(DD, promo, game);
			PushActivity(dialog);
		}

		public void VV(GUD game, LPD promo)
		{
			VZD dialog = CreateDialogActivity();
			dialog.CB(DD, gameState, game, promo);
			PushActivity(dialog);
		}

		public void BV(HPD boost, OUD ads)
		{
			VZD dialog = CreateDialogActivity();
			dialog.GB(DD, boost, ads);
			PushActivity(dialog);
		}

		private VZD CreateDialogActivity()
		{
			// Each dialog is a new instance of the ZD prefab, parented under this object; VZD.BB
			// destroys it when it leaves the stack.
			GameObject gameObject = UnityEngine.Object.Instantiate(ZD);
			gameObject.transform.SetParent(base.transform);
			return gameObject.GetComponent<VZD>();
		}

		private void SwitchTo(GID activity)
		{
			// previous ends up as the last activity popped, which is the bottom one. With the
			// stack [top T, bottom R], the log reads "R -> target".
			GID previous = (I.Count <= 0) ? null : I.Peek();
			while (I.Count > 0)
			{
				previous = I.Pop();
				previous.Status = KID.I;
				previous.BB();
			}
			LogTransition("Switch", previous, activity);
			I.Push(activity);
			activity.Status = KID.FD;
			activity.DB();
			FFN.I(GD, activity);
		}

		private void PushActivity(GID activity)
		{
			GID previous = null;
			if (I.Count > 0)
			{
				previous = I.Peek();
				// Activities already on the stack hear that they are covered before the new one
				// goes on; a first push onto an empty stack notifies nobody.
				UpdateCoveredActivities(activity.LV);
			}
			LogTransition("Push", previous, activity);
			I.Push(activity);
			activity.Status = KID.FD;
			activity.DB();
			FFN.I(GD, activity);
		}

		private void UpdateCoveredActivities(bool covered)
		{
			// Enumeration runs from top to bottom. covered starts as the incoming activity's LV
			// and, once any LV is met, stays true for everything beneath. Each item gets
			// NB(!covered) with the value from before its own LV is added. Example: pushing an
			// activity with LV false onto [A with LV true, B] gives A NB(true) and B NB(false).
			foreach (GID item in I)
			{
				item.NB(!covered);
				item.Status = KID.Z;
				covered = (covered || item.LV);
			}
		}

		private void LogTransition(string action, GID from, GID to)
		{
			string toName = GetActivityName(to);
			ACD.UD(toName);
			DID.YD($"{action}: {GetActivityName(from)} -> {toName}");
			DID.TD("A.GID", toName);
		}

		private static string GetActivityName(GID activity)
		{
			if (!(activity == null))
			{
				return activity.PV;
			}
			return "N/A";
		}

		public void MV()
		{
			GID popped = null;
			if (I.Count > 0)
			{
				popped = I.Pop();
				popped.Status = KID.I;
				popped.BB();
				// Every remaining activity is re-marked KID.Z here, so the new top must be set
				// back to KID.FD below.
				UpdateCoveredActivities(false);
			}
			GID top = null;
			if (I.Count > 0)
			{
				top = I.Peek();
				top.Status = KID.FD;
				top.VB();
				FFN.I(GD, top);
			}
			LogTransition("Pop", popped, top);
		}

		public void OnBeforeSerialize()
		{
			// ToArray lists the top first, and the reverse stores the bottom first, so the Stack
			// constructor in OnAfterDeserialize pushes in that order. Example: bottom R and top D
			// give [D, R], stored as [R, D], and are restored with D on top.
			serializedActivities = I.ToArray();
			Array.Reverse(serializedActivities);
		}

		public void OnAfterDeserialize()
		{
			if (serializedActivities != null)
			{
				I = new Stack<GID>(serializedActivities);
				serializedActivities = null;
			}
		}

		public void OV(IZD.ShopSection section)
		{
			DialogImage image = DialogImage.I;
			IHD title = null;
			IHD message = null;
			switch (section)
			{
			case IZD.ShopSection.Z:
				title = new IHD("dialog.nocash.title");
				image = DialogImage.DD;
				message = new IHD("dialog.nocash.message");
				break;
			case IZD.ShopSection.I:
				title = new IHD("dialog.nocoins.title");
				image = DialogImage.FD;
				message = new IHD("dialog.nocoins.message");
				break;
			}
			PN(title, message, image, DialogType.I, null, new FKD.QGD(new IHD("shop.open.button"), delegate
			{
				RN(section);
			}, ButtonColor.Z));
		}

		private static bool IsCovering(GID activity)
		{
			return activity.LV;
		}

		private void SetGameState(USD state)
		{
			gameState = state;
		}
	}
}
