/*
 * Fills one lottery offer tile. NFF stores the controller, context and close callback, then
 * ApplyOffer sets texts, border, effects, preview image and indicators from the product id and the
 * style table MTA. ApplyOffer first resets the indicators, then lets the magic, troop, hero and
 * featured-slot branches override them in that order, so the featured branch wins for its texts
 * and timer. Update polls the two countdowns each frame and reapplies the offer when one finishes.
 * LotterySelectionItemStyleData resolves styles per id, with "_bulk" stripped and a "default"
 * fallback.
 */
using System;
using GameLogic;
using GameLogic.Shop;
using GameLogic.Tutorials;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class IEF : XHA
	{
		protected override Button Button
		{
			get { return this.SF; }
		}
		/// <summary>
		/// Must run before ApplyOffer, which reads lotteryController and gameContext.
		/// </summary>
		public void NFF(LotteryProduct offer, WNF controller, OWA context, Action closeCallback)
		{
			this.LF = closeCallback;
			this.lotteryController = controller;
			this.gameContext = context;
			ApplyOffer(offer);
		}
		private void ApplyOffer(LotteryProduct offer)
		{
			this.currentOffer = offer;
			string id = offer.Id;
			base.gameObject.name = id;
			string resourceString = offer.CatalogueKey;
			// The stock of the resource named by the product's CatalogueKey; UpdateIndicators
			// shows the resource row only when it is above zero.
			this.resourceAmount = this.lotteryController.IF.Z(resourceString);
			ShopCatalogueSettings lottery = this.gameContext.PA.Shop.Lottery;
			QWA.VF(EQF.RA(THA.LA(id, lottery)));
			this.PZ.VF(EQF.RA(THA.QA(id, lottery)));
			// Baseline with every indicator hidden; the later id checks override it.
			UpdateIndicators(false, false, false);
			// Uses the table's own indexer: for "x_bulk" it looks up "x", and an unknown id gets
			// the "default" style.
			LotterySelectionItemStyle lotterySelectionItemStyle = this.MTA[id];
			this.FS.color = lotterySelectionItemStyle.BorderTint;
			// Ids containing "featured" use the VTA border sprite; all others use BTA.
			this.FS.sprite = (id.Contains("featured") ? this.VTA : this.BTA);
			this.XTA.gameObject.SetActive(lotterySelectionItemStyle.HasFlameEffect);
			this.LTA.gameObject.SetActive(lotterySelectionItemStyle.HasParticleEffect);
			this.QTA.gameObject.SetActive(lotterySelectionItemStyle.HasCherryEffect);
			// Both cherry spawners follow the same flag and are always shown or hidden together.
			this.DTA.gameObject.SetActive(lotterySelectionItemStyle.HasCherryEffect);
			if (lotterySelectionItemStyle.HasFlameEffect)
			{
				this.XTA.Init(new AnimationRoot.Properties
				{
					MaskableTint = lotterySelectionItemStyle.EffectTint
				}, 0f);
			}
			if (lotterySelectionItemStyle.HasParticleEffect)
			{
				this.LTA.Init(new AnimationRoot.Properties
				{
					MaskableTint = lotterySelectionItemStyle.EffectTint
				}, 0f);
			}
			if (lotterySelectionItemStyle.HasCherryEffect)
			{
				this.QTA.Init(new AnimationRoot.Properties
				{
					MaskableTint = Color.white
				}, 0f);
				this.DTA.Init(new AnimationRoot.Properties
				{
					MaskableTint = Color.white
				}, 0f);
			}
			if (id == lottery.MagicLotteryProductId)
			{
				// While this countdown runs, the free indicator shows the "next free" text and
				// timer. Once it finishes, that indicator hides and the resource row is forced on
				// instead.
				this.freeTimer = this.lotteryController.FF.FreeMagicLotteryCountdown;
				this.LI.VF(EQF.RA("lottery.magic.nextfree"));
				this.OTA.VF(this.freeTimer, 2);
				this.NTA.color = this.PTA;
				this.YTA.sprite = this.STA;
				UpdateIndicators(false, !this.freeTimer.Finished, this.freeTimer.Finished);
			}
			if (id == lottery.TroopLotteryProductId)
			{
				this.YTA.sprite = this.WTA;
				UpdateIndicators(false, false, false);
			}
			if (id == lottery.HeroLotteryProductId)
			{
				this.YTA.sprite = this.TTA;
				UpdateIndicators(false, false, false);
			}
			// Runs after the product-type branches, so a product that is also in the featured slot
			// gets the timer prefix text and the featured timer in LI and OTA.
			MEI lotteryRotationSlot = this.lotteryController.FF.GetRotationState(ProductRotationSlot.LotteryFeatured);
			if (lotteryRotationSlot.EA.Id == id)
			{
				this.featuredTimer = lotteryRotationSlot.CA;
				this.JTA.VF(EQF.RA("lottery.description.featured"));
				this.ETA.VF(EQF.RA(THA.QA(id, lottery)));
				this.LI.VF(EQF.RA("common.timer.prefix"));
				this.OTA.VF(this.featuredTimer, 2);
				this.NTA.color = this.ZTA;
				string id2 = offer.FeaturedEntity.Id;
				this.CTA.VF(EQF.RA(JQF.JJ(id2)));
				this.KB.sprite = this.gameContext.VA.AA.JA(id2).CA();
				UpdateIndicators(true, true, false);
			}
			// Offers tied to an event swap PZ for ETA and hide JTA, even for featured ids.
			bool flag = offer.AssociatedEvent != EventId.None;
			// The sprite set in the featured branch is replaced here.
			this.KB.sprite = this.GetPreviewSprite(id);
			this.KB.gameObject.SetActive(id.Contains("featured"));
			this.JTA.gameObject.SetActive(id.Contains("featured") && !flag);
			this.PZ.gameObject.SetActive(!flag);
			this.ETA.gameObject.SetActive(flag);
			// Per-id preview placement: the preview is scaled uniformly by Scale and moved to
			// AnchoredPosition.
			var lotteryPreviewConfig = this.gameContext.KF.JA[id];
			RectTransform component = this.KB.GetComponent<RectTransform>();
			component.localScale = UnityEngine.Vector3.one * lotteryPreviewConfig.Scale;
			component.anchoredPosition = lotteryPreviewConfig.AnchoredPosition;
			this.EE.sprite = lotterySelectionItemStyle.Background;
			this.EE.color = lotterySelectionItemStyle.BackgroundTint;
		}
		/// <summary>
		/// Featured ids show the sprite of the product's featured entity; the cast throws if that
		/// product is not a LotteryProduct. Other ids use the preview config in KF.Z.
		/// </summary>
		private Sprite GetPreviewSprite(string itemId)
		{
			if (itemId.Contains("featured"))
			{
				LotteryProduct bci = (LotteryProduct)this.gameContext.PA.Shop.Products[itemId];
				return this.gameContext.VA.AA.JA(bci.FeaturedEntity.Id).CA();
			}
			return this.gameContext.KF.Z[itemId].I();
		}
		[UsedImplicitly]
		private void Update()
		{
			if (this.featuredTimer != null && this.featuredTimer.Finished)
			{
				// The tile is rebound to whatever product now occupies the featured slot, so its
				// id and look can change.
				this.ApplyOffer((LotteryProduct)this.lotteryController.FF.GetRotationState(ProductRotationSlot.LotteryFeatured).EA);
			}
			if (this.freeTimer != null && this.freeTimer.Finished)
			{
				// Same offer again, so the magic branch picks up the finished state of its timer.
				this.ApplyOffer(this.currentOffer);
			}
		}
		private void UpdateIndicators(bool showFeaturedEntityProbability, bool showFree, bool forceResourcesActive = false)
		{
			this.CTA.transform.parent.gameObject.SetActive(showFeaturedEntityProbability);
			// The free indicator also requires lotteryController.PA.IA to return true for
			// TutorialType.Onboarding.
			this.LI.transform.parent.gameObject.SetActive(showFree && this.lotteryController.PA.IA(TutorialType.Onboarding));
			RectTransform rectTransform = this.LI.transform.parent.GetComponent<RectTransform>();
			// Every call re-pins LI's parent to its parent's bottom-right corner, 21 units right
			// and 10 units down.
			rectTransform.anchorMin = new UnityEngine.Vector2(1f, 0f);
			rectTransform.anchorMax = new UnityEngine.Vector2(1f, 0f);
			rectTransform.anchoredPosition = new UnityEngine.Vector2(21f, -10f);
			Transform transform = this.GTA.transform;
			Transform parent = transform.parent;
			int childCount = parent.childCount;
			// Every sibling of GTA except GTA itself follows this flag.
			bool flag = this.resourceAmount > 0;
			for (int i = 0; i < childCount; i++)
			{
				Transform child = parent.GetChild(i);
				if (child != transform)
				{
					child.gameObject.SetActive(flag);
				}
			}
			if (flag)
			{
				// The amount is formatted through the "common.amount" key.
				this.HTA.BF("common.amount", new object[]
				{
					this.resourceAmount
				});
			}
			// The bar is drawn wider (0.4 against 0.3) when there is a resource amount to show.
			this.UTA.localScale = new UnityEngine.Vector3(flag ? 0.4f : 0.3f, 0.15f, 1f);
			// RTA is only switched on here, never off, so once active it stays active across later
			// calls.
			if (!this.RTA.activeSelf)
			{
				this.RTA.SetActive(this.resourceAmount > 0 || forceResourcesActive);
			}
		}
		/// <summary>
		/// Serializable id-to-style map that fills the styles of IEF tiles.
		/// </summary>
		[System.Serializable]
		public class LotterySelectionItemStyleData : RXF<string, LotterySelectionItemStyle>
		{
			public LotterySelectionItemStyleData() : base(new CWA())
			{
			}
			public LotterySelectionItemStyle this[string itemId]
			{
				get
				{
					LotterySelectionItemStyle result;
					// For example "summon_bulk" is looked up as "summon"; a miss falls back to the
					// "default" entry.
					if (TryGetValue(itemId.Replace("_bulk", string.Empty), out result))
					{
						return result;
					}
					return base["default"];
				}
				set
				{
					// The setter stores under the exact key, without stripping "_bulk".
					base[itemId] = value;
				}
			}
		}

		[SerializeField]
		[UsedImplicitly]
		private Button SF;

		[UsedImplicitly]
		[SerializeField]
		private AYA QWA;

		[SerializeField]
		[UsedImplicitly]
		private AYA PZ;

		[SerializeField]
		[UsedImplicitly]
		private AYA JTA;

		[SerializeField]
		[UsedImplicitly]
		private AYA ETA;

		[SerializeField]
		[UsedImplicitly]
		private AYA CTA;

		[UsedImplicitly]
		[SerializeField]
		private GameObject RTA;

		[SerializeField]
		[UsedImplicitly]
		private AYA HTA;

		[SerializeField]
		[UsedImplicitly]
		private AYA GTA;

		[SerializeField]
		[UsedImplicitly]
		private Image YTA;

		[UsedImplicitly]
		[SerializeField]
		private Sprite STA;

		[SerializeField]
		[UsedImplicitly]
		private Sprite WTA;

		[SerializeField]
		[UsedImplicitly]
		private Sprite TTA;

		[SerializeField]
		[UsedImplicitly]
		private RectTransform UTA;

		[UsedImplicitly]
		[SerializeField]
		private AYA LI;

		[SerializeField]
		[UsedImplicitly]
		private AYA OTA;

		[SerializeField]
		[UsedImplicitly]
		private MyText UH;

		[UsedImplicitly]
		[SerializeField]
		private Image KB;

		[SerializeField]
		[UsedImplicitly]
		private Image EE;

		[UsedImplicitly]
		[SerializeField]
		private AnimationSpawner XTA;

		[SerializeField]
		[UsedImplicitly]
		private AnimationSpawner LTA;

		[SerializeField]
		[UsedImplicitly]
		private AnimationSpawner QTA;

		[UsedImplicitly]
		[SerializeField]
		private AnimationSpawner DTA;

		[UsedImplicitly]
		[SerializeField]
		private Image NTA;

		[SerializeField]
		[UsedImplicitly]
		private Color PTA;

		[SerializeField]
		[UsedImplicitly]
		private Color ZTA;

		[SerializeField]
		[UsedImplicitly]
		private Image FS;

		[UsedImplicitly]
		[SerializeField]
		private Sprite VTA;

		[UsedImplicitly]
		[SerializeField]
		private Sprite BTA;

		private WNF lotteryController;

		private OWA gameContext;

		/// <summary>
		/// Set only when the offer currently holds the featured rotation slot; Update checks it for
		/// null.
		/// </summary>
		private TNF featuredTimer;

		/// <summary>
		/// Set only for the magic lottery product.
		/// </summary>
		private TNF freeTimer;

		private LotteryProduct currentOffer;

		private int resourceAmount;

		/// <summary>
		/// Style table edited in the inspector and resolved through LotterySelectionItemStyleData's
		/// indexer.
		/// </summary>
		[UsedImplicitly]
		[JXF("ItemId")]
		[SerializeField]
		private LotterySelectionItemStyleData MTA = new LotterySelectionItemStyleData();
	}
}
