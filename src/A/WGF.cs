/*
 * Collect-bundle dialog: PFF passes the flip flag and the items to UUA, stores whether to animate,
 * sets the title only when one is given, and picks the flipped or normal dialog style. On enable
 * it runs UUA's animated or immediate path and plays the WQA sound group.
 */
using DarkTonic.MasterAudio;
using GameLogic.Items;
using GameLogic.Shop;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class WGF : ORA
	{
		[SerializeField, UsedImplicitly]
		private AYA SQA;
		[SerializeField, UsedImplicitly]
		private LHA CF;
		[SerializeField, UsedImplicitly]
		private ZRA UUA;
		[SerializeField, UsedImplicitly, SoundGroup]
		private string WQA;
		public override string TrackingId
		{
			get
			{
				return "CollectBundleItems";
			}
		}
		public override LHA Frame
		{
			get
			{
				return this.CF;
			}
		}
		private bool animateItems;
		public void PFF(List<CatalogueEntity> items, bool animate, EQF title = null, bool flipped = false)
		{
			this.UUA.RFF = flipped;
			this.UUA.HFF(items);
			// Read in OnEnable, so PFF must run before the dialog is activated for this to take
			// effect.
			this.animateItems = animate;
			if (title != null)
			{
				this.SQA.VF(title);
			}
			this.CF.LF = flipped ? LHA.DialogStyle.CollectBundleDialogFlipped : LHA.DialogStyle.CollectBundleDialog;
		}
		[UsedImplicitly]
		private void OnEnable()
		{
			if (this.animateItems)
			{
				this.UUA.GFF(null);
			}
			else
			{
				this.UUA.OFF();
			}
			MasterAudio.PlaySoundAndForget(this.WQA, 1f, new float?(), 0f, null);
		}
	}
}
