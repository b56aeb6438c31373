/*
 * Shows the icon of one required item and its owned/required count. With 2 owned of 5 required, it
 * shows "2" in the unavailable colour and then a white "/5". Clicking calls THA.AF for the item.
 */
using GameLogic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class TVA : XHA
	{
		#region Fields

		[UsedImplicitly]
		[SerializeField]
		private Image TH;

		[UsedImplicitly]
		[SerializeField]
		private AYA KJA;

		[UsedImplicitly]
		[SerializeField]
		private Button SF;

		[SXF]
		private ALA controller;

		[SXF]
		private OWA config;

		[SXF]
		private UXA ui;

		#endregion

		#region Properties

		protected override Button Button
		{
			get
			{
				return SF;
			}
		}

		#endregion

		#region Methods

		public void BJF(string itemId, int required)
		{
			// KHJ runs before the fields are reassigned, so the view can be bound again.
			KHJ();

			var sprite = config.MA.I[itemId].I();
			TH.sprite = sprite;

			var owned = controller.RXF.IF.Z(itemId);

			var color = (owned >= required) ? TextColor.ResourceAvailable : TextColor.ResourceUnavailable;

			KJA.KI(JQF.GI(owned.ToString(), XYA.LA.QA(color)) +
				JQF.GI("/" + required, Color.white));

			LF = () =>
				THA.AF(itemId, config, ui, ZFF, true);
		}

		#endregion
	}
}
