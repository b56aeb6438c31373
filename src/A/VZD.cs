/*
 * Wraps one piece of dialog content as an activity. FZD calls one setup method per dialog. That
 * method instantiates a content prefab under the given parent, keeps it in content, and sets the
 * modal flag, the kind used in the name, and whether back is allowed. Entering then passes this
 * activity to the content through PW and shows it. Being covered hides the content, resuming shows
 * it again, and leaving destroys both the content and this object.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class VZD : GID
	{
		public GameObject WD;
		public GameObject YD;
		public GameObject AD;
		public GameObject TD;
		public GameObject XD;
		public GameObject MD;
		public GameObject OD;
		public GameObject ZD;
		public GameObject UD;
		public GameObject RD;
		public GameObject JD;
		public GameObject HD;
		public Sprite PD;
		public Sprite SD;
		public Sprite CD;
		public Sprite GD;
		private DKD content;
		private bool isModal;
		private string dialogKind;
		private bool canGoBack;

		/// <summary>
		/// For example "DialogSpeech"; FZD.GN looks for "Promo" in this name.
		/// </summary>
		public override string PV => "Dialog" + dialogKind;

		public override bool CV => true;

		public override bool GV => canGoBack;

		public override LID QV => (LID)(isModal ? 2 : 0);

		/// <summary>
		/// A setup method must have run first, since content stays null until CreateContent sets
		/// it.
		/// </summary>
		public override void DB()
		{
			content.PW(this);
			content.gameObject.SetActive(value: true);
		}

		public override void NB(bool covered)
		{
			content.gameObject.SetActive(value: false);
		}

		public override void VB()
		{
			content.gameObject.SetActive(value: true);
		}

		public override void BB()
		{
			Object.Destroy(content.gameObject);
			Object.Destroy(base.gameObject);
		}

		public void MB()
		{
			content.WW();
		}

		public void OB(RectTransform parent, IHD title, IHD message, DialogImage image, DialogType type, System.Action onClose, params FKD.QGD[] buttons)
		{
			OKD dialog = CreateContent<OKD>(WD, parent);
			Sprite sprite = null;
			// DialogImage values not listed here, including DialogImage.I, leave the dialog
			// without a sprite.
			switch (image)
			{
			case DialogImage.Z:
				sprite = PD;
				break;
			case DialogImage.DD:
				sprite = CD;
				break;
			case DialogImage.FD:
				sprite = SD;
				break;
			case DialogImage.ND:
				sprite = GD;
				break;
			}
			dialog.TW(title, message, sprite, onClose, type, buttons);
			isModal = true;
			dialogKind = "Generic";
			// Back is allowed only for DialogType.I.
			canGoBack = (type == DialogType.I);
		}

		public void IB(RectTransform parent, IHD text, bool useAlternateLayout, bool modal, System.Action onClose)
		{
			GameObject prefab = useAlternateLayout ? MD : XD;
			IQD speech = CreateContent<IQD>(prefab, parent);
			speech.TW(text, onClose);
			isModal = modal;
			dialogKind = "Speech";
			canGoBack = true;
		}

		public void ZB(RectTransform parent, ARD purchase, string productId, GUD game, CCD camera, PSD store, bool fromShopOrGameplay)
		{
			ULD purchaseComplete = CreateContent<ULD>(YD, parent);
			purchaseComplete.TW(purchase, productId, game, camera, store, fromShopOrGameplay);
			// The dialog is modal unless it was opened from the shop or gameplay screen.
			isModal = !fromShopOrGameplay;
			dialogKind = "PurchaseComplete";
			canGoBack = true;
		}

		public void UB(RectTransform parent, int day, USD state)
		{
			TKD dailyReward = CreateContent<TKD>(AD, parent);
			dailyReward.TW(day, state);
			isModal = true;
			dialogKind = "DailyReward";
			canGoBack = false;
		}

		public void RB(RectTransform parent, int level, int reward, System.Action onClose)
		{
			CKD levelUp = CreateContent<CKD>(TD, parent);
			SUD config = QFN.FD<GUD>().FD;
			int configValue = config.FD;
			string unlockedName = null;
			foreach (ORD item in config.ED.Values)
			{
				// Keeps the NN of an item whose AN lies in (level - 1, level]. The last match in
				// enumeration order wins, and no match leaves null. With level 5, an item with AN
				// 5 is taken and one with AN 4 is not.
				unlockedName = ((item.AN > level || item.AN <= level - 1) ? unlockedName : item.NN);
			}
			levelUp.TW(level, configValue, reward, unlockedName, onClose);
			isModal = true;
			dialogKind = "LevelUp";
			canGoBack = false;
		}

		public void JB(RectTransform parent, USD state, KUD energy, FSD offer)
		{
			VKD energyDialog = CreateContent<VKD>(ZD, parent);
			energyDialog.TW(state, energy, offer);
			isModal = true;
			dialogKind = "Energy";
			canGoBack = true;
		}

		public void HB(RectTransform parent, WZD reward)
		{
			DLD lotteryReward = CreateContent<DLD>(JD, parent);
			lotteryReward.TW(reward);
			isModal = true;
			dialogKind = ODN.FD("_LotteryReward");
			canGoBack = false;
		}

		public void PB(RectTransform parent, USD state, CCD camera, ERD missions, System.Action onClose)
		{
			MLD missionsDialog = CreateContent<MLD>(OD, parent);
			missionsDialog.TW(state, camera, missions, QFN.FD<QZD>(), onClose);
			isModal = true;
			dialogKind = "Missions";
			canGoBack = true;
		}

		public void SB(RectTransform parent, GPD promo, GUD game)
		{
			EGD characterPromo = CreateContent<EGD>(UD, parent);
			characterPromo.TW(promo, game);
			isModal = true;
			dialogKind = "CharacterPromo";
			canGoBack = true;
		}

		public void CB(RectTransform parent, USD state, GUD game, LPD promo)
		{
			PGD coinPromo = CreateContent<PGD>(RD, parent);
			coinPromo.TW(game, state, promo);
			isModal = true;
			dialogKind = "CoinPromo";
			canGoBack = true;
		}

		public void GB(RectTransform parent, HPD boost, OUD ads)
		{
			KCD adBoost = CreateContent<KCD>(HD, parent);
			adBoost.TW(boost, ads);
			isModal = true;
			dialogKind = "AdBoost";
			canGoBack = true;
		}

		private T CreateContent<T>(GameObject prefab, RectTransform parent) where T : DKD
		{
			GameObject gameObject = Object.Instantiate(prefab);
			RectTransform component = gameObject.GetComponent<RectTransform>();
			// With worldPositionStays false, the prefab keeps its local layout relative to parent,
			// and its scale is then reset to one.
			component.SetParent(parent, worldPositionStays: false);
			component.localScale = Vector3.one;
			T created = gameObject.GetComponent<T>();
			// content always holds the most recently created content, and DB, NB, VB, MB and BB
			// all act on it.
			content = created;
			return created;
		}
	}
}
