/*
 * Keeps the app's screens and dialogs as a stack of GWO activities and drives their lifecycle.
 * SwitchTo empties the stack, calling AN on each entry, before pushing one activity; Push keeps
 * the existing entries and suspends them through SuspendStack; BZ pops the top and resumes the one
 * below with NN. Each transition sets Status, logs through LogTransition and passes EO with the
 * new top to JYY.Z, and an exception in any of them goes to HandleActivityFailure. Dialogs are new
 * JWO objects from CreateDialog that are set up before Push, while screens are the fixed fields,
 * and Update maps the Escape key on the top activity to a back step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
	public sealed class HWO : MonoBehaviour, ISerializationCallbackReceiver {
		/// <summary>
		/// Bottom-first copy of Z, filled by OnBeforeSerialize and turned back into Z by
		/// OnAfterDeserialize, which then clears it.
		/// </summary>
		private GWO[] serializedStack;

		public Stack<GWO> Z = new Stack<GWO>();

		public Camera CO;
		public RectTransform OO;
		public KBO YO;

		public WWO ZO;
		public RKO PO;
		public LKO NO;
		public KWO AO;
		public KKO VO;
		public XKO DO;
		public EWO GO;
		public SKO SO;
		public JKO LO;
		public WKO RO;
		public VKO HO;
		public GameObject WO;
		public ROY KO;
		public GKO JO;
		public QWO XO;
		public UWO FO;
		public FWO UO;
		public PKO TO;
		public CKO QO;
		public NKO MO;
		private NMO gameManager;

		private bool automaticallySwitching;

		public event Action<GWO> EO;

		public bool OY {
			get { return Z.Count > 0; }
		}

		public GWO YY {
			// Peek throws InvalidOperationException when Z is empty; OY tells whether there is a
			// top to read.
			get { return Z.Peek(); }
		}

		public GWO ZY {
			// Stack enumeration runs top to bottom, so this is the topmost activity with ON set,
			// or null if none has it.
			get { return Z.FirstOrDefault(HasON); }
		}

		public bool AutomaticallySwitchingActivities {
			get { return automaticallySwitching; }
			set { automaticallySwitching = value; }
		}

		public bool PY {
			// True for an empty stack; otherwise decided by the top's flags, and since WWO returns
			// false for QP, PY is true while boot is on top.
			get {
				if (Z.Count == 0) {
					return true;
				}
				var top = Z.Peek();
				return top.IP || !top.QP || !top.EP;
			}
		}

		[UsedImplicitly]
		private void Awake() {
			// Registers with JZY, giving SwitchToBoot as callback and SetGameManager to receive
			// the NMO; gameManager stays null until that runs.
			JZY.ZO<HWO>(this, SwitchToBoot, new[] { XZY.ZO<NMO>(SetGameManager) });
		}

		[UsedImplicitly]
		private void Update() {
			if (AutomaticallySwitchingActivities) {
				return;
			}
			
			if (Input.GetKeyUp(KeyCode.Escape) && YY.BP) {
				var activity = YY as JWO;
				// Specific screens are tested before the JWO cast, so a dialog reaches JN only if
				// it matches none of them; on JO, Escape asks to quit instead of going back.
				if (YY == JO) {
					CZ("Exit",
						new TUO("dialog.exit.title"),
						new TUO("dialog.exit.message"),
						DialogImage.I,
						new IEO.EEO(new TUO("button.cancel"), null, ButtonColor.CO),
						new IEO.EEO(new TUO("button.yes"), Application.Quit, ButtonColor.I)
					);
				} else if (YY == XO || YY == NO || YY == TO) {
					// These screens go back to JO by switching, which clears the whole stack.
					GY();
				} else if (YY == QO) {
					QO.DA();
				} else if (YY == FO) {
					SY();
				} else if (YY == UO) {
					UO.DA();
				} else if (YY == QO) {
					QO.DA();
				} else if (YY == GO) {
					GO.SD(!GO.NZ);
				} else if (YY == HO) {
					HO.DA();
				} else if (activity != null) {
					// Dialogs hand the key to their content through JWO.JN.
					activity.JN();
				} else if (Z.Count > 1) {
					// Any other back-capable activity is popped, but the last one on the stack
					// never is.
					BZ();
				}
			}
		}

		private void SwitchToBoot() {
			SwitchTo(ZO);
		}

		public void AY(bool flag) {
			VY(0, flag);
		}

		/// <summary>
		/// A code of 0, as AY passes, skips the warning; PO is given the code and flag before
		/// SwitchTo, so it holds them by the time its ZN runs.
		/// </summary>
		public void VY(int errorCode, bool flag) {
			if (errorCode != 0) {
				Debug.LogWarning("StartReconnect. ErrorCode: " + errorCode);
			}
			PO.IS(errorCode, flag);
			SwitchTo(PO);
		}

		public void DY() {
			// Goes to LO only when gameManager.JN("Gameplay") and TXO.TO are both false, otherwise
			// to JO; this needs gameManager to have been set through the Awake registration.
			if (!gameManager.JN("Gameplay") && !TXO.TO) {
				SwitchTo(LO);
			} else {
				GY();
			}
		}

		public void GY() {
			SwitchTo(JO);
		}

		public void SY() {
			SwitchTo(XO);
		}
		
		public void LY() {
			SwitchTo(FO);
		}

		public void RY() {
			SwitchTo(UO);
		}
		
		public void HY() {
			SwitchTo(TO);
		}

		public void WY(bool flag = false) {
			SwitchTo(QO);
			// ZG runs after the switch, so after QO's ZN.
			if (flag) {
				QO.ZG();
			}
		}
		
		public void KY() {
			// Push keeps the current stack under MO, unlike the SwitchTo methods.
			Push(MO);
		}

		public void JY() {
			SwitchTo(NO);
		}

		public void XY() {
			Push(AO);
		}

		public void FY() {
			Push(VO);
		}

		public void UY() {
			SwitchTo(DO);
		}

		public void TY(bool flag) {
			GO.VD(flag);
			SwitchTo(GO);
		}

		public void QY() {
			SwitchTo(LO);
		}

		public void MY(EJO data, JQO info, float amount) {
			SO.VD(data, info, amount);
			SwitchTo(SO);
		}

		public void BY(WKO.ShopSection section) {
			// RO is pushed first and gets its section afterwards, so YL runs after RO's ZN.
			Push(RO);
			RO.YL(section);
		}

		public void EY() {
			Push(KO);
		}
		
		public void IY() {
			Push(HO);
		}

		public void CZ(string name, TUO title, TUO message, DialogImage image, params IEO.EEO[] buttons) {
			// Short form uses DialogType.Z with no close action, which JWO.XN treats as
			// back-capable.
			CZ(name, title, message, image, DialogType.Z, null, buttons);
		}

		public void CZ(string name, TUO title, TUO message, DialogImage image, DialogType type, Action onClose = null, params IEO.EEO[] buttons) {
			// An empty button list gets a single OK button with no action.
			if (buttons.Length == 0) {
				buttons = new[] { new IEO.EEO(new TUO("button.ok"), null, ButtonColor.I) };
			}
			var dialog = CreateDialog();
			dialog.XN(name, OO, title, message, image, type, onClose, buttons);
			Push(dialog);
		}

		public void OZ(string name, TUO text, bool useAlternatePrefab, bool modal, Action callback) {
			var dialog = CreateDialog();
			dialog.FN(name, OO, text, useAlternatePrefab, modal, callback);
			Push(dialog);
		}

		public void ZZ(DXO purchase, string id, TJO gameData, SMO result) {
			var dialog = CreateDialog();
			// fromShop is read from the top before the pop below, so a promo on top gives false;
			// the value is passed to UN.
			bool fromShop = YY.UP == "Shop" || YY.UP == "Gameplay";
			dialog.UN(OO, purchase, id, gameData, YO, result, fromShop);
			// A promo on top is popped so the purchase dialog takes its place.
			if (YY.UP.Contains("Promo")) {
				BZ();
			}
			GO.GD();
			Push(dialog);
			YO.JO(1f);
		}

		public void PZ(int rewardDay) {
			var dialog = CreateDialog();
			dialog.TN(OO, rewardDay, gameManager);
			Push(dialog);
		}

		public void NZ(int position, int reward, Action onAccept, Action onDismiss) {
			var dialog = CreateDialog();
			dialog.QN(OO, position, reward, onAccept, onDismiss);
			Push(dialog);
		}

		public void AZ(int level, int reward, Action callback) {
			var dialog = CreateDialog();
			dialog.MN(OO, level, reward, callback);
			Push(dialog);
		}

		public void VZ(AKO reward, float amount, bool flag) {
			var dialog = CreateDialog();
			dialog.EN(OO, reward, amount, flag);
			Push(dialog);
		}

		public void DZ(QJO energy, RQO source) {
			var dialog = CreateDialog();
			dialog.BN(OO, gameManager, energy, source);
			Push(dialog);
		}

		public void GZ(NXO missions, Action onClose) {
			var dialog = CreateDialog();
			dialog.IN(OO, gameManager, YO, missions, onClose);
			Push(dialog);
		}

		public void SZ(VQO promo, TJO gameData) {
			var dialog = CreateDialog();
			dialog.CA(OO, promo, gameData);
			Push(dialog);
		}

		public void LZ(TJO gameData, GQO promo) {
			var dialog = CreateDialog();
			dialog.OA(OO, gameManager, gameData, promo);
			Push(dialog);
		}
		
		public void RZ(string itemName, TJO gameData) {
			var dialog = CreateDialog();
			dialog.PA(OO, itemName, gameData, gameManager);
			Push(dialog);
		}

		public void HZ(ZQO boost, GJO ads) {
			var dialog = CreateDialog();
			dialog.YA(OO, boost, ads);
			Push(dialog);
		}

		public void WZ() {
			var dialog = CreateDialog();
			dialog.ZA(OO);
			Push(dialog);
		}

		private JWO CreateDialog() {
			// Each call makes a fresh object from the WO prefab under this manager; JWO.AN
			// destroys it when the dialog leaves the stack.
			var dialogObject = Instantiate(WO);
			dialogObject.transform.SetParent(transform);
			return dialogObject.GetComponent<JWO>();
		}

		private void SwitchTo(GWO activity) {
			try {
				GWO top;
				if (Z.Count > 0) {
					top = Z.Peek();
				} else {
					top = null;
				}
				var previous = top;
			
				// Pops every entry top first, setting SWO.Z and calling AN on each; previous ends
				// as the bottom entry, which the log names as the source.
				while (Z.Count > 0) {
					previous = Z.Peek();
					previous.Status = SWO.Z;
					previous.AN();
					Z.Pop();
				}
				LogTransition("Switch", previous, activity);
			
				// The new activity is pushed, marked SWO.CO and started with ZN only after all old
				// entries are gone.
				Z.Push(activity);
				activity.Status = SWO.CO;
				activity.ZN();
				JYY.Z<GWO>(EO, activity);
			} catch (Exception exception) {
				HandleActivityFailure("Failed to switch to activity " + GetActivityName(activity) + ".", exception);
			}
		}

		/// <summary>
		/// While NWO.Quitting is set the failure is only logged; otherwise it is logged with
		/// "Crashing" and PHO.CO is called.
		/// </summary>
		private void HandleActivityFailure(string message, Exception exception) {
			if (NWO.Quitting) {
				Debug.LogException(new Exception(message + ". Ignored because quitting.", exception));
			} else {
				Debug.LogException(new Exception(message + ". Crashing.", exception));
				PHO.CO();
			}
		}

		private void Push(GWO activity) {
			try {
				GWO previous = null;
				if (Z.Count > 0) {
					previous = Z.Peek();
					// The new activity's ON decides whether the current top is told it is covered.
					SuspendStack(activity.ON);
				}
				LogTransition("Push", previous, activity);
			
				Z.Push(activity);
				activity.Status = SWO.CO;
				activity.ZN();
				JYY.Z<GWO>(EO, activity);
			} catch (Exception exception) {
				HandleActivityFailure("Failed to push activity " + GetActivityName(activity), exception);
			}
		}

		/// <summary>
		/// Walks top to bottom, calling PN with !covered and marking each entry SWO.I; once an
		/// entry with ON set is passed, every entry below gets PN(false). Example: top C (ON
		/// false), B (ON true), A, called with false: C gets PN(true), B PN(true), A PN(false).
		/// </summary>
		private void SuspendStack(bool covered) {
			foreach (var activity in Z) {
				activity.PN(!covered);
				activity.Status = SWO.I;
				covered |= activity.ON;
			}
		}

		private void LogTransition(string action, GWO from, GWO to) {
			var toName = GetActivityName(to);
			// Passes the target name to ZBO.KO and PHO.ZO and writes "action: from -> to" through
			// TXO.JY; a null end shows as N/A.
			ZBO.KO(toName);
			TXO.JY(action + ": " + GetActivityName(from) + " -> " + toName);
			PHO.ZO("A.GWO", toName);
		}

		private static string GetActivityName(GWO activity) {
			string activityName;
			if (activity == null) {
				activityName = "N/A";
			} else {
				activityName = activity.UP;
			}
			return activityName;
		}

		public void MZ(GWO activity) {
			// Pops down to activity, then pops it as well, so its parent becomes the top; an
			// activity not in the stack is only logged.
			if (!Z.Contains(activity)) {
				TXO.XY("Tried to resume the parent of " + activity.UP + " but this activity was not in the stack");
				return;
			}
			while (Z.Count > 0 && Z.Peek() != activity) {
				BZ();
			}
			if (Z.Count == 0) {
				TXO.XY("Tried to resume the parent of " + activity.UP + " but that activity had no parent!");
				return;
			}
			BZ();
		}

		public void BZ() {
			try {
				GWO popped = null;
				if (Z.Count > 0) {
					popped = Z.Pop();
					popped.Status = SWO.Z;
					popped.AN();
					// Remaining entries are all marked SWO.I and given PN again before the new top
					// is switched to SWO.CO and NN.
					SuspendStack(false);
				}
				GWO resumed = null;
				// Popping the last entry leaves no top, so no NN or event runs and the log shows
				// N/A as the target.
				if (Z.Count > 0) {
					resumed = Z.Peek();
					resumed.Status = SWO.CO;
					resumed.NN();
					JYY.Z<GWO>(EO, resumed);
				}
				LogTransition("Pop", popped, resumed);
			} catch (Exception exception) {
				HandleActivityFailure("Failed to resume parent activity.", exception);
			}
		}

		public void OnBeforeSerialize() {
			// ToArray lists top first, so the array is reversed to bottom first; the Stack
			// constructor pushes in order, putting the old top back on top. Example: A under B
			// gives [B, A], reversed [A, B], rebuilt with B on top.
			serializedStack = Z.ToArray();
			Array.Reverse(serializedStack);
		}

		public void OnAfterDeserialize() {
			// Null means nothing was serialized, so Z is kept as is.
			if (serializedStack != null) {
				Z = new Stack<GWO>(serializedStack);
				serializedStack = null;
			}
		}

		public void EZ(WKO.ShopSection section) {
			var image = DialogImage.Z;
			TUO title = null;
			TUO message = null;
			switch (section) {
				case WKO.ShopSection.I:
					title = new TUO("dialog.nocash.title");
					image = DialogImage.OO;
					message = new TUO("dialog.nocash.message");
					break;
				case WKO.ShopSection.Z:
					title = new TUO("dialog.nocoins.title");
					image = DialogImage.CO;
					message = new TUO("dialog.nocoins.message");
					break;
			}
			// The single button calls BY with the same section, pushing the shop screen.
			CZ("NotEnoughCurrency",
				title,
				message,
				image,
				DialogType.Z,
				null,
				new IEO.EEO(new TUO("shop.open.button"), () => BY(section), ButtonColor.I)
			);
		}

		private static bool HasON(GWO activity) {
			// Predicate for ZY's FirstOrDefault.
			return activity.ON;
		}

		private void SetGameManager(NMO manager) {
			gameManager = manager;
		}
	}
}
