/*
 * Fills and runs a character promotion offer popup. SP stores the offer, looks up the promo,
 * character and bonus items by id, and fills in art, stats, star slots, prices and a rounded
 * discount. It also applies one of nine background and colour pairs. Update refreshes the
 * countdown text and the YN indicator every frame from the stored offer, so SP must run before the
 * popup's first frame. Button listeners are added on enable and removed on disable. The purchase
 * button plays a tap sound and hands off to the offer's TV().
 */
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;
using UnityEngine.Events;

namespace A
{
	public sealed class SWV : OUV
	{
		public SWV() { }

		public Image GV;

		public IVN CV;

		public IVN TV;

		public GameObject[] WV;

		public YAN UV;

		public Image JV;

		public YAN I;

		public YAN BN;

		public YAN VN;

		public YAN NN;

		public YAN FN;

		public YAN AN;

		public YAN IN;

		public Button FV;

		public Button NV;

		public Button RV;

		public GameObject YN;

		public Sprite PN;

		public Sprite EN;

		public Sprite RN;

		public Sprite HN;

		public Sprite QN;

		public Sprite ON;

		public Sprite SN;

		public Sprite LN;

		public Sprite DN;

		public Color XN;

		public Color MN;

		public Color KN;

		public Color ZN;

		public Color GN;

		public Color TN;

		public Color WN;

		public Color UN;

		public Color JN;

		private GGV offer;

		[UsedImplicitly]
		private void OnEnable ()
		{
			AddListeners ();
			YWV.NV (RV);
		}

		[UsedImplicitly]
		private void OnDisable ()
		{
			RemoveListeners ();
		}

		[UsedImplicitly]
		private void Update ()
		{
			IN.IN ("offer.ends.label", YZV.ZN (offer.BN ()));
			YN.SetActive (offer.XV);
		}

		private void AddListeners ()
		{
			FV.onClick.AddListener (IE);
			NV.onClick.AddListener (IE);
			RV.onClick.AddListener (OnPurchaseClicked);
		}

		private void RemoveListeners ()
		{
			// RemoveAllListeners also drops any listener added elsewhere, not just the ones added
			// in AddListeners.
			FV.onClick.RemoveAllListeners ();
			NV.onClick.RemoveAllListeners ();
			RV.onClick.RemoveAllListeners ();
		}

		public void SP (GGV a, QXV b)
		{
			offer = a;
			var promo = a.EV;
			var itemLookup = b.BV.GV;
			// A YV of 2 selects the second promo product id, and any other value selects the
			// first.
			var promoItem = itemLookup [ (promo.YV == 2) ? "com.ixlavex.roperunner.characterpromo2" : "com.ixlavex.roperunner.characterpromo"];
			var character = b.BV.HV [ promo.BV];
			var characterItem = itemLookup [ promo.VV];
			var bonusItem = itemLookup [ promo.NV];
			ApplyColorScheme (character.OV);
			UV.IN ("characterpromo.speech." + character.BV);
			GV.sprite = character.MN (false);
			CV.RV (character.PV, 0, false);
			TV.RV (character.AV, 0, false);
			for (int j = 0; j < WV.Length; j++) {
				// Shows only the first character.VV star objects: e.g. VV = 3 with five objects
				// activates indices 0 to 2.
				WV [j].SetActive (j < character.VV);
			}
			FN.PN = characterItem.JN;
			AN.PN = bonusItem.JN;
			NN.PN = promoItem.JN;
			BN.PN = "+" + YZV.TN (bonusItem.JV);
			// The promo price is compared with the combined price of character and bonus: 4.99 /
			// (5.99 + 3.99) = 0.5 gives 50.
			double discountPercentage = (1f - promoItem.TN.FV / (characterItem.TN.FV + bonusItem.TN.FV)) * 100f;
			// Rounds to whole tens by appending "0": 37 becomes 3.7, rounds to 4 and displays
			// "40".
			VN.IN ("characterpromo.discount.label", Mathf.RoundToInt ((float)discountPercentage / 10f) + "0");
		}

		private void ApplyColorScheme (CharacterPromoColorScheme a)
		{
			// A value matching no case leaves the previous sprite and colour in place.
			switch (a) {
			case CharacterPromoColorScheme.I:
				JV.sprite = PN;
				I.color = XN;
				break;
			case CharacterPromoColorScheme.Z:
				JV.sprite = EN;
				I.color = MN;
				break;
			case CharacterPromoColorScheme.BV:
				JV.sprite = RN;
				I.color = KN;
				break;
			case CharacterPromoColorScheme.VV:
				JV.sprite = HN;
				I.color = ZN;
				break;
			case CharacterPromoColorScheme.NV:
				JV.sprite = QN;
				I.color = GN;
				break;
			case CharacterPromoColorScheme.FV:
				JV.sprite = ON;
				I.color = TN;
				break;
			case CharacterPromoColorScheme.AV:
				JV.sprite = SN;
				I.color = WN;
				break;
			case CharacterPromoColorScheme.YV:
				JV.sprite = LN;
				I.color = UN;
				break;
			case CharacterPromoColorScheme.PV:
				JV.sprite = DN;
				I.color = JN;
				break;
			}
		}

		[ContextMenu ("TestColorSchemes")]
		private void TestColorSchemes ()
		{
			ApplyColorScheme (CharacterPromoColorScheme.Z);
		}

		private void OnPurchaseClicked ()
		{
			YWV.BV (RV);
			YF.KV (SoundType.Tap);
			offer.TV ();
		}
	}
}
