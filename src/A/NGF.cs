/*
 * Renders a limited-time offer panel driven by XGF. QA must run first: it stores the controller,
 * data and timer, then ShowOffer fills the value label, price button, item list or labels, text
 * colours and optional art. OnEnable wires the buttons to controller actions and starts fade-in
 * tasks, VA switches between the buy button and a purchase-in-progress marker, Update disables
 * buying when the timer finishes, and ZA passes the filled containers to ChameleonUtil.GA.
 */
using GameLogic.Items;
using GameLogic.Shop;
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class NGF : MonoBehaviour
	{
		[UsedImplicitly, SerializeField]
		private XHA I;
		[SerializeField, UsedImplicitly]
		private XHA Z;
		[SerializeField, UsedImplicitly]
		private AYA KA;
		[UsedImplicitly, SerializeField]
		private AYA AA;
		[SerializeField, UsedImplicitly]
		private GameObject FA;
		[SerializeField, UsedImplicitly]
		private ZHA IA;
		[UsedImplicitly, SerializeField]
		private AYA JA;
		[SerializeField, UsedImplicitly]
		private RectTransform EA;
		[UsedImplicitly, SerializeField]
		private List<AYA> CA;
		[UsedImplicitly, SerializeField]
		private GameObject RA;
		[SerializeField, UsedImplicitly]
		private GameObject HA;
		[UsedImplicitly, SerializeField]
		private ScrollRect GA;
		[SerializeField, UsedImplicitly]
		private RectTransform YA;
		[SerializeField, UsedImplicitly]
		private FYF SA;
		[UsedImplicitly, SerializeField]
		private RectTransform WA;
		[UsedImplicitly, SerializeField]
		private RectTransform TA;
		[SerializeField, UsedImplicitly]
		private GameObject UA;
		private XGF controller;
		private OWA gameData;
		private TNF timer;
		public void QA(XGF offerController, OWA data, string offerId, TNF offerTimer)
		{
			this.controller = offerController;
			this.gameData = data;
			this.timer = offerTimer;
			this.KA.VF(offerTimer, 2);
			this.ShowOffer(offerId);
		}
		private void ShowOffer(string offerId)
		{
			LimitedOfferProduct mCI = (LimitedOfferProduct)XUF.IA<CatalogueProduct, string>(offerId, this.gameData.PA.Shop.Products);
			FTA fTA = this.gameData.KF.EA.JA(offerId);
			// More than five contents switch from the fixed labels (RA) to the sorted scrolling
			// list (HA); for example, six items use the list.
			bool flag = mCI.Contents.Count > 5;
			bool flag2 = mCI.OfferType == LimitedOfferType.Recurring;
			this.FA.SetActive(flag2);
			// Recurring offers show FA and a blank AA; otherwise fTA.IA chooses between the
			// extra-value percent from PBI and the rounded discount from NBI.
			if (flag2)
			{
				this.AA.KI(string.Empty);
			}
			else if (fTA.IA)
			{
				this.AA.VF("starterpack.more", this.controller.PBI(mCI));
			}
			else
			{
				this.AA.VF("starterpack.discount", this.controller.NBI(offerId));
			}
			this.IA.IIF(new object[]
			{
				JQF.ZA(this.controller.XBI(offerId))
			});
			this.HA.SetActive(flag);
			this.RA.SetActive(!flag);
			if (flag)
			{
				ItemType preferredType = fTA.AA;
				List<CatalogueEntity> list = Enumerable.ToList<CatalogueEntity>(mCI.Contents);
				// Delegates to XGF.LBI, which orders entries by descending weight, boosting gems
				// and items of preferredType.
				list.Sort((CatalogueEntity first, CatalogueEntity second) => this.controller.LBI(first, second, preferredType));
				this.ShowItemList(list);
			}
			else
			{
				this.ShowItemLabels(mCI.Contents);
			}
			TextColor pF = fTA.KA;
			this.JA.PF = pF;
			foreach (AYA current in this.CA)
			{
				current.PF = pF;
			}
			Transform fA = fTA.FA;
			if (fA)
			{
				RectTransform rectTransform = UnityEngine.Object.Instantiate<Transform>(fA, this.WA, false) as RectTransform;
				ZOF.Z(rectTransform);
			}
		}
		private void ShowItemLabels(IEnumerable<CatalogueEntity> contents)
		{
			int num = 0;
			foreach (CatalogueEntity current in contents)
			{
				EntityType type = current.Type;
				// Only gem and item entries are shown; a later gem entry overwrites JA, and items
				// beyond CA.Count are skipped.
				if (type != EntityType.Gem)
				{
					if (type == EntityType.Item)
					{
						if (num < this.CA.Count)
						{
							// Only the first label shows the bare name, and only when its amount
							// is 0 or 1; a first item with amount 3 shows amount and name.
							bool flag = num == 0 && current.Amount <= 1;
							this.CA[num].UF = flag;
							if (flag)
							{
								this.CA[num].VF(EQF.RA(JQF.KJ(current.Id)));
							}
							else
							{
								this.CA[num].BF("common.amount_and_name", new object[]
								{
									current.Amount.ToString(),
									new EQF(JQF.KJ(current.Id))
								});
							}
							num++;
						}
					}
				}
				else
				{
					this.JA.VF("shop.gemproduct", current.Amount);
				}
			}
		}
		private void ShowItemList(IEnumerable<CatalogueEntity> contents)
		{
			foreach (CatalogueEntity content in contents)
			{
				FYF fYF = UnityEngine.Object.Instantiate<FYF>(this.SA, this.YA, false);
				fYF.BJF(content, true);
			}
			this.GA.verticalNormalizedPosition = 1f;
		}
		[UsedImplicitly]
		private void OnEnable()
		{
			// Reads controller, so QA must already have run; XGF.GMA calls QA before activating
			// this object.
			this.IA.LF = new Action(this.controller.DBI);
			this.I.LF = new Action(this.controller.ZNF);
			this.Z.LF = new Action(this.controller.ZNF);
			this.Z.UMA(false);
			Image xC = this.Z.GetComponent<Image>();
			// Z starts disabled while its Image is passed to ChameleonUtil.JA with a value lerped
			// from 0 to 0.64 as the task's progress goes from 0 to 1.
			MXF.Z(this, THA.PA(this.TA.transform, UYA.GA.AA, 0f), new TaskTag[0]);
			MXF.Z(this, TaskObject.LA(UYA.GA.FA, delegate(float progress)
			{
				ChameleonUtil.JA(xC, Mathf.Lerp(0f, 0.64f, progress));
			}), new TaskTag[0]);
		}
		public void ZA()
		{
			ChameleonUtil.GA(this.WA);
			ChameleonUtil.GA(this.YA);
		}
		public void VA(bool purchasing)
		{
			this.IA.UMA(!purchasing);
			this.UA.SetActive(purchasing);
		}
		[UsedImplicitly]
		private void Update()
		{
			if (this.timer != null && this.timer.Finished)
			{
				// Clearing timer makes this run once per offer.
				this.timer = null;
				this.IA.UMA(false);
			}
		}
	}
}
