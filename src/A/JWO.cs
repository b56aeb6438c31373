/*
 * Wraps one dialog prefab as a stack activity for HWO, which creates a JWO and calls one setup
 * method on it before pushing it. Each setup method instantiates its prefab under the given parent
 * through InstantiateDialog, which stores the CIO component in dialog, then sets isModal,
 * dialogName and allowsBack. The lifecycle overrides all act on that stored dialog: ZN binds and
 * shows it, PN hides it, NN shows it again and calls HV, and AN calls WV and destroys both the
 * dialog and this object.
 */
using System;
using UnityEngine;

namespace A {
	public sealed class JWO : GWO {
		public GameObject GO;
		public GameObject SO;
		public GameObject LO;
		public GameObject RO;
		public GameObject HO;
		public GameObject WO;
		public GameObject KO;
		public GameObject JO;
		public GameObject XO;
		public GameObject FO;
		public GameObject UO;
		public GameObject TO;
		public GameObject QO;
		public GameObject MO;
		public GameObject BO;
		public Sprite EO;
		public Sprite IO;
		public Sprite CY;
		public Sprite OY;
		public Sprite YY;
		/// <summary>
		/// Set by InstantiateDialog and null until a setup method runs, so setup must come before
		/// ZN.
		/// </summary>
		private CIO dialog;
		private bool isModal;
		private string dialogName;
		private bool allowsBack;

		public override string UP {
			// Names such as "DialogCoinPromo" contain "Promo", which HWO.ZZ checks before popping
			// the top.
			get { return "Dialog" + dialogName; }
		}

		public override bool QP {
			get { return true; }
		}

		public override bool MP {
			get { return true; }
		}

		public override bool BP {
			get { return allowsBack; }
		}

		public override LWO YN {
			get {
				int layer;
				// Modal dialogs report layer 2 and others layer 0, cast to LWO.
				if (isModal) {
					layer = 2;
				} else {
					layer = 0;
				}
				return (LWO) layer;
			}
		}

		public override void ZN() {
			dialog.VD(this);
			dialog.gameObject.SetActive(true);
		}

		public override void PN(bool covered) {
			// The covered flag is ignored; any suspension hides the dialog.
			dialog.gameObject.SetActive(false);
		}

		public override void NN() {
			dialog.gameObject.SetActive(true);
			dialog.HV();
		}

		/// <summary>
		/// Runs when HWO pops or clears this entry; afterwards the object is destroyed and cannot
		/// be pushed again.
		/// </summary>
		public override void AN() {
			dialog.WV();
			Destroy(dialog.gameObject);
			Destroy(gameObject);
		}

		public void JN() {
			dialog.RV();
		}

		public void XN(string name, RectTransform parent, TUO title, TUO message, DialogImage image, DialogType type, Action onClose,
			params IEO.EEO[] buttons) {
			var generic = InstantiateDialog<UIO>(GO, parent);
			Sprite sprite = null;
			// Image values without a case leave sprite null.
			switch (image) {
				case DialogImage.I:
					sprite = EO;
					break;
				case DialogImage.OO:
					sprite = CY;
					break;
				case DialogImage.CO:
					sprite = IO;
					break;
				case DialogImage.YO:
					sprite = OY;
					break;
				case DialogImage.ZO:
					sprite = YY;
					break;
			}
			generic.XV(title, message, sprite, onClose, type, buttons);
			isModal = true;
			dialogName = "Generic" + name;
			// Only DialogType.Z sets BP, which lets HWO.Update close the dialog on Escape.
			allowsBack = type == DialogType.Z;
		}

		public void FN(string name, RectTransform parent, TUO text, bool useAlternatePrefab, bool modal, Action callback) {
			GameObject prefab;
			if (useAlternatePrefab) {
				prefab = WO;
			} else {
				prefab = HO;
			}
			var speech = InstantiateDialog<OYY>(prefab, parent);
			speech.XV(text, callback);
			// Modality here comes from the caller rather than being fixed.
			isModal = modal;
			dialogName = "Speech" + name;
			allowsBack = true;
		}

		public void UN(RectTransform parent, DXO purchase, string id, TJO gameData, KBO currency, SMO result, bool fromShop) {
			var purchaseComplete = InstantiateDialog<ZOY>(SO, parent);
			purchaseComplete.XV(purchase, id, gameData, currency, result, fromShop);
			// Purchases made from the Shop or Gameplay screen are shown non-modal.
			isModal = !fromShop;
			dialogName = "PurchaseComplete";
			allowsBack = true;
		}

		public void TN(RectTransform parent, int rewardDay, NMO gameManager) {
			var dailyReward = InstantiateDialog<GIO>(LO, parent);
			dailyReward.XV(rewardDay, gameManager);
			isModal = true;
			dialogName = "DailyReward";
			allowsBack = false;
		}

		public void QN(RectTransform parent, int position, int reward, Action onAccept, Action onDismiss) {
			var results = InstantiateDialog<NYY>(MO, parent);
			results.XV(position, reward, onAccept, onDismiss);
			isModal = true;
			dialogName = "TournamentResults";
			allowsBack = false;
		}

		public void MN(RectTransform parent, int level, int reward, Action callback) {
			var levelUp = InstantiateDialog<GCY>(RO, parent);
			var config = JZY.CO<TJO>().CO;
			var maxLevel = config.OO;
			string unlocked = null;
			foreach (var entry in config.SO.Values) {
				// Picks entries whose DY lies in (level - 1, level]; for level 5, DY 5 matches and
				// DY 4 does not. With several matches the last one enumerated wins, and none
				// leaves unlocked null.
				if (entry.DY <= level && entry.DY > level - 1) {
					unlocked = entry.ZY;
				}
			}
			levelUp.XV(level, maxLevel, reward, unlocked, callback);
			isModal = true;
			dialogName = "LevelUp";
			allowsBack = false;
		}

		public void BN(RectTransform parent, NMO gameManager, QJO energy, RQO source) {
			var energyDialog = InstantiateDialog<ZIO>(JO, parent);
			energyDialog.XV(gameManager, energy, source);
			isModal = true;
			dialogName = "Energy";
			allowsBack = true;
		}

		public void EN(RectTransform parent, AKO reward, float amount, bool flag) {
			var lottery = InstantiateDialog<KCY>(UO, parent);
			lottery.XV(reward, amount, flag);
			isModal = true;
			dialogName = ZPY.CO("_LotteryReward");
			allowsBack = false;
			lottery.VG();
		}

		public void IN(RectTransform parent, NMO gameManager, KBO currency, NXO missions, Action onClose) {
			var missionsDialog = InstantiateDialog<ICY>(KO, parent);
			missionsDialog.XV(gameManager, currency, missions, JZY.CO<MKO>(), onClose);
			isModal = true;
			dialogName = "Missions";
			allowsBack = true;
		}

		public void CA(RectTransform parent, VQO promo, TJO gameData) {
			var characterPromo = InstantiateDialog<OEO>(XO, parent);
			characterPromo.XV(promo, gameData);
			isModal = true;
			dialogName = "CharacterPromo";
			allowsBack = true;
		}

		public void OA(RectTransform parent, NMO gameManager, TJO gameData, GQO promo) {
			var coinPromo = InstantiateDialog<XEO>(FO, parent);
			coinPromo.XV(gameData, gameManager, promo);
			isModal = true;
			dialogName = "CoinPromo";
			allowsBack = true;
		}

		public void YA(RectTransform parent, ZQO boost, GJO ads) {
			var adBoost = InstantiateDialog<XBO>(TO, parent);
			adBoost.XV(boost, ads);
			isModal = true;
			dialogName = "AdBoost";
			allowsBack = true;
		}

		public void ZA(RectTransform parent) {
			InstantiateDialog<YIO>(BO, parent);
			isModal = true;
			dialogName = "EmpiresPromo";
			allowsBack = true;
		}

		public void PA(RectTransform parent, string itemName, TJO gameData, NMO gameManager) {
			var buyDuplicate = InstantiateDialog<BBO>(QO, parent);
			buyDuplicate.XV(gameManager, gameData, itemName);
			isModal = true;
			dialogName = "BuyDuplicate";
			allowsBack = true;
		}

		/// <summary>
		/// SetParent with false keeps the prefab's local layout relative to parent, and scale is
		/// reset to one; the component is also kept in dialog, so the latest call wins.
		/// </summary>
		private T InstantiateDialog<T>(GameObject prefab, RectTransform parent) where T : CIO {
			var instance = Instantiate(prefab);
			var rect = instance.GetComponent<RectTransform>();
			rect.SetParent(parent, false);
			rect.localScale = Vector3.one;
			var component = instance.GetComponent<T>();
			dialog = component;
			return component;
		}
	}
}
