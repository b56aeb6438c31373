/*
 * Dialog for buying a chest or bundle: PFF sets the name, a title key chosen by product type,
 * optional art, and one AVA cell per content entry in a grid sized by item count. Update and
 * OnEnable rewrite the RQA countdown only when the timer's seconds change, and Update also
 * disables the first inherited WA entry once the timer finishes.
 */
using DarkTonic.MasterAudio;
using GameLogic.Shop;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace A
{
	public sealed class SGF : ORA
	{
		[UsedImplicitly, SerializeField]
		private LHA VP;
		[SerializeField, UsedImplicitly]
		private AYA JQA;
		[UsedImplicitly, SerializeField]
		private MyText EQA;
		[UsedImplicitly, SerializeField]
		private RectTransform CQA;
		[UsedImplicitly, SerializeField]
		private AYA RQA;
		[SerializeField, UsedImplicitly]
		private RectTransform OI;
		[UsedImplicitly, SerializeField]
		private AVA HQA;
		public override string TrackingId
		{
			get
			{
				return "BuyBundleDialog";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.VP;
			}
		}
		/// <summary>
		/// Starts at -1, so the first check differs from any non-negative UA and the label gets
		/// written.
		/// </summary>
		private int lastSeconds = -1;
		private TNF timer;
		[UsedImplicitly]
		private void Update()
		{
			if (this.timer != null && this.lastSeconds != this.timer.UA)
			{
				int seconds = (int)this.timer.UA;
				this.RQA.AI(seconds, 2);
				this.lastSeconds = seconds;
				if (this.timer.Finished)
				{
					this.WA[0].UMA(false);
				}
			}
		}
		[UsedImplicitly]
		private void OnEnable()
		{
			if (this.timer != null && this.lastSeconds != this.timer.UA)
			{
				int seconds = (int)this.timer.UA;
				this.RQA.AI(seconds, 2);
				this.lastSeconds = seconds;
			}
		}
		[SXF]
		private UXA dialogService;
		[SXF]
		private OWA gameData;
		public void PFF(CatalogueProduct product, TNF offerTimer, OWA data)
		{
			this.KHJ();
			this.timer = offerTimer;
			this.EQA.VF(JQF.YJ(product.Id));
			List<CatalogueEntity> list = new List<CatalogueEntity>();
			// Product types other than Chest and Bundle leave the list empty, so no cells are
			// added.
			switch (product.ProductType)
			{
			case ProductType.Chest:
				this.JQA.VF(EQF.RA(product.Id.Contains("trainer_heroes") ? "shop.bundledialog.trainerchest" : "shop.bundledialog.chest"));
				list = ((ChestProduct)product).Contents;
				break;
			case ProductType.Bundle:
				this.JQA.VF(EQF.RA("shop.bundledialog.bundle"));
				list = ((BundleProduct)product).Contents;
				break;
			}
			ETA.ShopBundleItemClientData item = data.KF.KA[product.Id];
			if (item.ArtPrefab)
			{
				ChameleonUtil.GA(this.CQA);
				Transform transform = Object.Instantiate<Transform>(item.ArtPrefab);
				transform.SetParent(this.CQA, false);
				transform.localPosition = Vector3.zero;
				transform.localScale = Vector3.one * 0.7f;
			}
			this.SetupGrid(list.Count);
			foreach (CatalogueEntity current in list)
			{
				this.AddItem(current, data);
			}
		}
		private void SetupGrid(int itemCount)
		{
			GridLayoutGroup component = this.OI.GetComponent<GridLayoutGroup>();
			// More than 7 items use 2 fixed rows, otherwise 4 fixed columns; horizontal spacing
			// drops to 0 only above 8. For example, 8 items give 2 rows with spacing 25, 9 items
			// give 2 rows with spacing 0, and 5 items give 4 columns with spacing 25.
			component.constraint = (itemCount > 7) ? GridLayoutGroup.Constraint.FixedRowCount : GridLayoutGroup.Constraint.FixedColumnCount;
			component.constraintCount = (itemCount > 7) ? 2 : 4;
			component.spacing = new Vector2((float)((itemCount > 8) ? 0 : 25), component.spacing.y);
		}
		private void AddItem(CatalogueEntity content, OWA data)
		{
			AVA aVA = Object.Instantiate<AVA>(this.HQA);
			// SetParent keeps the world transform, so localScale is reset to one afterwards; each
			// cell is named by its content id.
			aVA.transform.SetParent(this.OI);
			aVA.transform.localScale = Vector3.one;
			aVA.name = content.Id;
			aVA.XA(content, data, this.dialogService);
		}
	}
}
